/*
 * Dialog that passes Open straight to UI_Dialog with the same callback.
 */
using UnityEngine;
using System;

public class UI_GameLeaflet : UI_Dialog {

    public override void Open(Action onComplete) {
        base.Open(onComplete);
    }

}
