/*
 * Adds an image, with its own sprite, scale and native size, to the shared dialog.
 */
using System;
using UnityEngine;

/// <summary>
/// 画像ダイアログ
/// </summary>
public class UI_CommonImageDialog : UI_CommonDialog
{
    [SerializeField] private UnityEngine.UI.Image m_Image;

    public UI_CommonImageDialog SetImage(Sprite sprite, Vector3 scale)
    {
        m_Image.sprite = sprite;
        m_Image.transform.localScale = scale;
        m_Image.SetNativeSize();
        return this;
    }
    /// <summary>
    /// Unlike Create, this does not clear m_OnButton, so a listener from an earlier use stays until
    /// SetButtonListener replaces it.
    /// </summary>
    public static UI_CommonImageDialog CreateImageDialog(Type type = Type.YesNo)
    {
        var dialog = Singleton<CanvasManager>.I.CommonImageDialog;

        dialog.m_Type = type;

        dialog.gameObject.SetActive(false);

        return dialog;
    }
}
