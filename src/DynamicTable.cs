/*
 * Keeps a UITable filled with number copies of the element template, named element00, element01
 * and so on, and asks the table to reposition after each change. Because it runs in edit mode,
 * refresh repeats every editor frame; in play it runs on Awake and when called. A template that is
 * not a child of this object is treated as a prefab and cloned into slot 0, while a child template
 * itself becomes slot 0.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UITable))]
[ExecuteInEditMode]
public class DynamicTable : MonoBehaviour {
    
    private const string NAME_PREFIX = "element";
    
    public GameObject element;
    public int number = 1;
    [HideInInspector]
    public List<GameObject> elementsList = new List<GameObject>();
    
    UITable uiTable;
    
    bool isPrefab;
    
    GameObject firstElement;
    
    void Awake() {
        refresh();
    }
    
    void Update() {
        if(!Application.isPlaying)
            refresh();
    }
    
    public void refresh() {
        if(uiTable==null)
            uiTable=this.gameObject.GetComponent<UITable>();
        if(element==null||number==0) {
            if(elementsList.Count>0) {
                // Slot 0 is destroyed only when it is a clone; a child template stays in the scene
                // but leaves the list.
                for(int i=(isPrefab)?0:1;i<elementsList.Count;i++) {
                    DestroyImmediate(elementsList[i]);
                }
                elementsList = new List<GameObject>();
                if(uiTable!=null)
                    uiTable.Reposition();
            }
            firstElement = null;
            return;
        }
        
        //if element has not the same reference as firstElement, reload the table
        if(firstElement!=element) {
            firstElement = element;
            
            for(int i=(isPrefab)?0:1;i<elementsList.Count;i++) {
                DestroyImmediate(elementsList[i]);
            }
            
            elementsList = new List<GameObject>();
            isPrefab = false;
            if(element.transform.parent != this.transform) {
                isPrefab = true;
                GameObject GO = NGUITools.AddChild(this.gameObject, element);
                GO.name = NAME_PREFIX+"00";
                elementsList.Add(GO);
            } else {
                element.name = NAME_PREFIX+"00";
                elementsList.Add(element);
            }
            
            if(uiTable!=null)
                uiTable.Reposition();
        }
    
        if(elementsList.Count<number) {
            // New slots clone the template, not slot 0, and take the index as a two-digit suffix,
            // so index 3 becomes element03.
            for(int i=elementsList.Count;i<number;i++) {
                GameObject GO = NGUITools.AddChild(this.gameObject, element);
                GO.name = NAME_PREFIX+i.ToString("00");
                elementsList.Add(GO);
            }
            
            if(uiTable!=null)
                uiTable.Reposition();
        } else {
            if(elementsList.Count>number) {
                // Shrinking destroys entries from index number upward, so the first number entries
                // survive, including slot 0 whenever number is at least 1.
                for(int i=number;i<elementsList.Count;i++) {
                    DestroyImmediate(elementsList[i]);
                }
                elementsList.RemoveRange(number, elementsList.Count-number);
                if(uiTable!=null)
                    uiTable.Reposition();
            }
            
        }
    }
}
