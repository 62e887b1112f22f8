// The main screen's jobs, played through the start.
using Xunit;

public class MainScreenTests
{
    // A1, B1: the boot scene loads Main; gold from the settings' debug button buys a hero into a free cell.
    [Fact]
    public void BootOpensMainAndBuyPlacesAHero()
    {
        var run = new GameRun();
        string screen = run.Play("wait 1", "click MainUI/btn_set", "click SetUI/btn_jinbi", "click SetUI/btn_close",
            "click MainUI/btn_buy", "wait 0.5", "screen");
        Assert.StartsWith("scene Main", screen);
        Assert.Contains("#0 btnName1 <MergeBtn> [button] \"1\"", screen);
        Assert.Equal("1", run.Str(PlayerDataInfo.data_merge_level + "btnName1"));
    }
}
