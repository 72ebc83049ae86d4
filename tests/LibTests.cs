using CalneVelESignetSignPDFClient.API;
using CalneVelESignetSignPDFClient.Models.API.ESignet;
using Xunit;

[Collection("env")]
public class LibTests
{
    // SignControl counts a counted seal after each stamp and refuses the signing when none is left.
    [Fact]
    public void TimesSignSuccessRefusesExhaustedCount()
    {
        APIReturn ret = new ESignetHelper().TimesSignSuccess(5001, 1001, "KS1001", 1000);
        Assert.NotEqual(ErrorCode.成功, ret.Code);
        Assert.Contains("次数不足", ret.Msg);
    }
}
