/*
 * Singly linked chain of scale modifiers: each node points at the head through First and at its
 * successor through Next, and Evaluate passes a value down the chain. Add, Remove and setDirty
 * keep First and the per-node UpdatedIndex counters consistent, and isDirty compares against those
 * counters.
 */
using UnityEngine;

public class iScale
{
	protected iScale First;
	protected iScale Next;
	protected int UpdatedIndex = int.MinValue;

	public iScale ()
	{
		First = this;
	}
	
	public virtual bool isDirty(ref int idx)
	{
		// The caller keeps its own idx; a mismatch with the head's counter means the chain
		// changed, and idx is updated so the next call returns false.
		bool ret = (idx != First.UpdatedIndex);
	
		idx = First.UpdatedIndex;
	
		return ret;
	}
	
	public virtual int Evaluate(int base_value)
	{
		if(Next!= null)
		{
			return Next.Evaluate(base_value);
		}
		
		return base_value;
	}
	
	public virtual float Evaluate(float base_value)
	{
			
		if(Next!= null)
		{
			return Next.Evaluate(base_value);
		}
		
		return base_value;
	}
		
	public virtual void setDirty(int v = 1)
	{
		dbg.assert(First !=null);

		for(iScale it=First;it!=null;it=it.Next)
		{
			it.UpdatedIndex += v;
		}
	}
	
	//a mixt between the member and the virtual function is called 
	public int EvaluateFirst(int base_value)
	{
		dbg.assert(First !=null);

		return First.Evaluate(base_value);
	}

	public float EvaluateFirst(float base_value)
	{
		dbg.assert(First !=null);
		
		return First.Evaluate(base_value);
	}

	public void Add(iScale s)
	{
		iScale ret = null;

		// Walks to the tail; the new node takes the head as First and copies its counter.
		for(iScale it=Next;it!=null;it=it.Next)
		{
			ret = it;
		}

		if(ret != null)
		{
			ret.Next = s;
		}
		else
		{
			Next = s;
		}
		
		s.First=First;
		s.UpdatedIndex = First.UpdatedIndex;
	}	
	
	public iScale Remove()
	{
		iScale parent = null;
		iScale it = First;
		
		for(; it != this && it != null; it = it.Next)
		{
			parent = it;
		}
		
		if(it == this)
		{
			// When this node is the head, its successor becomes the new head, the remaining nodes
			// are repointed to it and marked dirty, and this node becomes a chain of one.
			if(parent == null)
			{
				iScale ret = Next;
				for(iScale s=ret;s!=null;s=s.Next) s.First = ret;
				if(ret != null) ret.setDirty(1);
				Next = null;
				First = this;
				return ret;
			}
			else
			{
				parent.Next = Next;
				First.setDirty(1);
				Next = null;
				First = this;
				return parent.First;
			}
		}
		else
		{
			return First;
		}
	}
	
	public void Remove(iScale s)
	{
		dbg.assert(s != this);
		
		iScale parent = null;
		iScale it = First;
		
		for(; it != s && it != null; it = it.Next)
		{
			parent = it;
		}
		
		// The head is never removed here, because parent stays null for it.
		if(it == s && parent != null)
		{
			parent.Next = s.Next;
			s.Next = null;
			s.First = s;
			First.setDirty(1);
		}
	}
	
	public void makeFirst()
	{
		First = this;
	}
	
	//guaranties that this controller is called before any controllers added in the future
	public iScale forward()
	{
		return new iScaleForward(this);
	}	
	
	public int GetUpdateIndex()
	{
		return UpdatedIndex;
	}

}
