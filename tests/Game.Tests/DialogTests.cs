using UnityEngine;
using Xunit;

public class DialogTests : GameTest
{
    [Fact]
    public void CommonDialogAnswersYesThenClosesWithItsScaleTween()
    {
        Start(1);
        UI_CommonDialog.DialogResult? answer = null;
        var dialog = UI_CommonDialog.Create().SetContent("Sure?").SetButtonListener(r => answer = r);
        dialog.Show();
        Engine.Run(1);
        Assert.Contains("text   Content: Sure?", Run("show"));

        Run("click Button Yes");

        Assert.Equal(UI_CommonDialog.DialogResult.Yes, answer);
        Assert.True(dialog.IsTweening);
        Assert.True(dialog.transform.localScale.x < 1);
        Engine.Run(1);
        Assert.False(dialog.gameObject.activeSelf);
        Assert.False(dialog.IsShowing);
    }
}
