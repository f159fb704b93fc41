using UnityEngine;
using System.Collections.Generic;
 
//A bar with Multiple Buttons to setFocus and do Callback Methods on Click again
public class ButtonBar {
    /// <summary>
    /// Receives the bar and the index of the entry, in the order the entries were added.
    /// </summary>
    public delegate bool ButtonBarCallback(ButtonBar bar, int button_id);
 
    private struct Entry {
        public ButtonBarCallback drawCallback;
        public ButtonBarCallback executeCallback;
    }
 
    // Note: Unity can "reload" the scripts at any time, so anything that could be easier
    // serialized must be in an object and not inside this object, since this object
    // would be destroyed on reload.
    public int Selected {
        get;
        set;
    }
     
    private bool _centerButtons;
    private List<Entry> _entries;
 
    //A new buttonbar, centerButtons automaticaly or not
    public ButtonBar(bool centerButtons) {
        _centerButtons = centerButtons;
        _entries = new List<Entry>();
    }
     
    //add new button to buttonbar
    public void AddButton(ButtonBarCallback callback, ButtonBarCallback executecallback) {
        Entry entry = new Entry() {
            drawCallback = callback,
            executeCallback = executecallback
        };
        _entries.Add(entry);
    }
 
     //draw the buttonbar
    public void Draw(Rect area,GUIStyle bgStyle) {
        // Begin/End calls must stay paired. Callbacks run while this area is open.
        GUILayout.BeginArea(area, bgStyle);
 
        GUILayout.BeginVertical();
        // The flexible spaces above and below center the row vertically.
        GUILayout.FlexibleSpace();
 
        GUILayout.BeginHorizontal();
         
        GUILayout.FlexibleSpace();
        // A draw callback returns true when its button was clicked, and only then does the execute
        // callback run. Entries without a draw callback draw nothing and never execute.
        for(int i = 0; i < _entries.Count; i++) {
            ButtonBarCallback drawCallback = _entries[i].drawCallback;
            if(drawCallback != null) {
                bool result = drawCallback.Invoke(this, i);
                if(result) {
                    ButtonBarCallback executeCallback = _entries[i].executeCallback;
                    if(executeCallback != null) {
                        executeCallback.Invoke(this, i);
                    }
                }
            }
             
            // Without centering, space after every button spreads them across the row. With
            // centering, only the outer spaces remain, which groups the buttons in the middle.
            if(!_centerButtons) {
                GUILayout.FlexibleSpace();
            }
        }
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
         
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
         
        GUILayout.EndArea();
    }
}
