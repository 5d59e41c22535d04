/*
 * Checks start-up: the first start shows the loading text and the opening manga before the
 * restaurant, while a later start goes straight to the restaurant. It also checks that config
 * tables read decimals the same way under a culture that writes decimal commas, and that a missing
 * resource loads as null both directly and asynchronously.
 */
using System.Globalization;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void FirstStartShowsTheMangaThenTheRestaurantAndALaterStartSkipsIt()
    {
        Start(1);
        Assert.Contains(Run("show"), l => l.StartsWith("text   LoadingText:  よみこみちゅう"));
        // After loading, the plot scene is current and its first page shows op_01 with the manga
        // music.
        Engine.Run(4);
        Assert.IsType<UI_Plot>(Singleton<SceneManager>.I.CurrScene);
        var page = Run("show");
        Assert.Contains("image  PlotImage: op_01", page);
        Assert.Contains("music  bgm_manga", page);

        Run("click m_ButtonNext");
        Assert.Contains(Run("show"), l => l == "text   PlotDesc: A quiet town by the sea. An old shop stands empty on the corner.");
        Run("click m_ButtonNext");
        Assert.Contains("image  PlotImage: op_02", Run("show"));
        // Back undoes one Next, so after this sequence the viewer is on op_04.
        Run("click m_ButtonBack", "click m_ButtonNext", "click m_ButtonNext", "click m_ButtonNext", "click m_ButtonNext", "click m_ButtonNext", "click m_ButtonNext");
        Assert.Contains("image  PlotImage: op_04", Run("show"));
        // Two more Nexts end the manga and open the restaurant, and FirstIntoGame is saved as "1";
        // that saved key is why the later start skips the manga.
        Run("click m_ButtonNext", "click m_ButtonNext", "wait 2");

        Assert.IsType<UI_InGame>(Singleton<SceneManager>.I.CurrScene);
        Assert.Equal("1", SaveData.LoadString(SaveData.CommonKeys.FirstIntoGame));
        Assert.Contains("music  bgm_ingame", Run("show"));

        Run("quit");
        Start(6);
        Assert.IsType<UI_InGame>(Singleton<SceneManager>.I.CurrScene);
    }

    [Fact]
    public void TheTablesReadTheirDecimalsAlikeOnAPhoneThatWritesDecimalCommas()
    {
        Start(1);
        // In this cloned culture "2,2" reads as two point two, so the asserts pass only if the
        // tables are parsed independently of CurrentCulture.
        var commas = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        commas.NumberFormat.NumberDecimalSeparator = ",";
        commas.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = commas;
        try
        {
            var master = new MasterDataConfig();
            master.LoadConfig(GameApplication.Path.PATH_DATA_ROOT + "Master");
            Assert.Equal(2.2f, master.GetData(2).speed);
            Assert.Equal(0.3f, ConfigManager.I.OtherDataConfig.VolumnGayaM);
        }
        finally
        {
            // Restoring the culture in finally keeps a failed assert from leaving later tests
            // running with decimal commas.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }
    }

    [Fact]
    public void AMissingResourceLoadsAsNothingAndAnAsyncLoadStillAnswers()
    {
        Start(1);
        // A missing path returns null rather than throwing, and the async load still calls back,
        // with null, within 0.1 s.
        Assert.Null(ResourceManager.I.Load("Prefabs/UI/UI_Missing"));
        bool answered = false;
        ResourceManager.I.LoadGameAsync("Prefabs/UI/UI_Missing", obj => answered = obj == null);
        Engine.Run(0.1f);
        Assert.True(answered);
    }
}
