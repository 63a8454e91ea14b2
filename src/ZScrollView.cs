/*
 * NGUI scroll view that, when wrapContent is not assigned, looks it up among its children once in
 * Start.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[ExecuteInEditMode()]
public class ZScrollView : UIScrollView {
    public ZWrapContent wrapContent = null;

    protected void Start() {
        if ( wrapContent == null ) {
            wrapContent = GetComponentInChildren< ZWrapContent >();
        }
    }
}
