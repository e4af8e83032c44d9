using System;
using System.Linq;
using Xunit;

public class NoticeSummaryTests
{
    private static string Lines(params string[] lines)
    {
        return string.Join(Environment.NewLine, lines);
    }

    [Fact]
    public void OrdinaryNoticeKeepsDatePlaceAndContact()
    {
        string notice = "各位同学：\n大家好！\n图书馆将于6月12日（周五）暂停开放一天，进行电路检修。\n6月13日上午8点恢复开放，地点不变，仍在东区主楼。\n如有疑问请联系电话：12345678901。\n感谢各位的理解与配合！";
        Assert.Equal(Lines("图书馆将于6月12日（周五）暂停开放一天，进行电路检修。", "6月13日上午8点恢复开放，地点不变，仍在东区主楼。", "如有疑问请联系电话：12345678901。"), NoticeSummary.Summarize(notice));
    }

    [Fact]
    public void ActivityNoticeGivesOneLineThenLinks()
    {
        string notice = "关于举办青年读书会的通知\n为了丰富同学们的校园生活，提升阅读素养，特举办本次读书会。\n活动时间：6月10日15:30\n活动地点：宏文楼105\n签到时间：15:10\n报名链接：https://example.com/join\n参加可获0.5二课分。";
        Assert.Equal(Lines("青年读书会，6月10日15:30宏文楼105，15:10签到，可加0.5二课分，不盖章，链接：", "https://example.com/join"), NoticeSummary.Summarize(notice));
    }

    [Fact]
    public void MonitorMessageIsRewordedForStudents()
    {
        string notice = "王老师：各位班长，请通知本班同学明天下午3点到图书馆报告厅参加安全教育讲座。\n请班长收集本班同学的回执，周四前汇总上报给我。\n汇总表：https://example.com/sheet";
        Assert.Equal(Lines("同学们，请大家明天下午3点到图书馆报告厅参加安全教育讲座。", "请大家把回执交给我。"), NoticeSummary.Summarize(notice));
    }

    [Fact]
    public void BlankInputGivesEmptySummary()
    {
        Assert.Equal("", NoticeSummary.Summarize(" \r\n\t "));
    }

    [Fact]
    public void RepeatedLinkIsListedOnce()
    {
        string notice = "请同学们于周五前填写问卷：https://example.com/q\n链接：https://example.com/q";
        Assert.Equal(Lines("请同学们于周五前填写问卷。", "链接：", "https://example.com/q"), NoticeSummary.Summarize(notice));
    }

    [Fact]
    public void LongSentenceOfSurrogatePairsIsNotCut()
    {
        string sentence = "请于明天上午8点到操场集合" + string.Concat(Enumerable.Repeat("🎉", 90));
        Assert.Equal(sentence + "。", NoticeSummary.Summarize(sentence));
    }

    [Theory]
    [InlineData("时间：6月10日15:30\n地点：宏文楼105\n不加1二课分，不需要盖章。", "读书会，6月10日15:30宏文楼105，不加二课分，不盖章")]
    [InlineData("时间：6月10日15:30\n地点：宏文楼105\n可加1二课分，需盖章。", "读书会，6月10日15:30宏文楼105，可加1二课分，要盖章")]
    [InlineData("时间：6月10日15:30，地点：宏文楼105，二课分：1", "读书会，6月10日15:30宏文楼105，可加1二课分，不盖章")]
    [InlineData("时间：6月10日14:30签到，15:00开始\n地点：宏文楼105", "读书会，6月10日15点宏文楼105，14:30签到，不盖章")]
    public void ActivityRules(string fields, string expected)
    {
        Assert.Equal(expected, NoticeSummary.Summarize("活动名称：读书会\n" + fields));
    }
}
