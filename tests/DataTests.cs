/*
 * Loads both game data files once with GameData.Load, then reads back a UI text row, a text
 * formatted with an argument, an int value, a float value and a gadget table row.
 */
using TorroRix;
using Xunit;

public class DataTests
{
    [Fact]
    public void BothFilesLoadAndRowsReadBack()
    {
        GameData.Load();
        Assert.Equal("https://example.com/", UITool.GetUIText(10008));
        Assert.Contains("3", UITool.GetUIText(10013, "3"));
        Assert.Equal(100, TorroRixTool.GetValueInt("MORALE_MAXLIMIT"));
        Assert.Equal(1.5f, TorroRixTool.GetValueFloat("SLOTS_COIN_TIMES"));
        Assert.Equal("gadget_01", ConstDataManager.Instance.GetRow<GADGET>(1).s_Name);
    }
}
