/// <summary>
/// A mutable holder of two values, exposed as the public fields first and second.
/// </summary>
public class Pair<K, V> {
	public K first;
	public V second;

	public Pair(K k, V v)
	{
		first = k;
		second = v;
	}
}
