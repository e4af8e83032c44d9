/*
 * Turns a free-form Chinese notice into a short summary. Summarize first pulls links out of the
 * text, then tidies what the removal leaves behind and hands the body to ActivityPurpose and, for
 * monitor-addressed notices, ClassMonitorWording. It then builds either a field-based activity
 * line (name, date, time, venue, check-in, credit, stamp) or a greedy selection of up to three
 * sentences. Links come last. Both summary paths return text, or null from the activity path,
 * which tells the caller to fall back to the sentence path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using NoticeScribe;

internal static class NoticeSummary
{
    private static readonly Regex Links = new Regex(@"(?:https?://|(?<![A-Za-z0-9_@./-])www\.)(?:(?![,;](?:https?://|www\.))[^\s，。；：、！？【】（）《》〈〉「」『』<>""“”‘’])+", RegexOptions.IgnoreCase);
    /// <summary>
    /// Multiline lets ^ and $ work per line, and \r? covers CRLF text. A line holding only an
    /// optional link label, optional colon and bracket or separator residue is emptied, though its
    /// line break stays.
    /// </summary>
    private static readonly Regex EmptyLinkLine = new Regex(@"^[ \t]*(?:(?:(?:报名|活动|会议|资料|附件|原文|详情)?(?:链接|网址)|报名(?:入口|地址|方式))[ \t]*[：:]?)?[ \t,;，；()\[\]<>（）【】]*\r?$", RegexOptions.Multiline);
    /// <summary>
    /// [^\S\r\n] is whitespace other than line breaks, so a match never crosses lines. Repeated
    /// labels like "报名链接：报名链接：" collapse into one match.
    /// </summary>
    private static readonly Regex InlineSignupLabel = new Regex(@"(?<before>[，,、；;。！？!?]?[^\S\r\n]*)(?:报名[^\S\r\n]*链接[^\S\r\n]*[：:][^\S\r\n]*(?<after>[，,、；;。！？!?][^\S\r\n]*)?)+");
    private const string CalendarDate = @"(?:\d{4}\s*年\s*)?\d{1,2}\s*月\s*\d{1,2}\s*[日号]|(?<!\d)(?:\d{4}[-/.])?\d{1,2}[-/.]\d{1,2}(?![\d:：])|今天|明天|后天|(?:本|下|这)?(?:周|星期)[一二三四五六日天]";
    /// <summary>
    /// Group 1 is the day period, 2 the hour (0–23 in digits or Chinese numerals), 3 minutes after
    /// a colon, and 4 "半" or "N分" after 点/时. For example, "下午3点半" gives 下午, 3, empty and 半.
    /// </summary>
    private const string Clock = @"(?<!\d)(凌晨|早上|上午|中午|下午|晚上)?\s*([01]?\d|2[0-3]|二十[一二三]?|十[一二三四五六七八九]?|[零一二两三四五六七八九])\s*(?:[:：]\s*([0-5]\d)(?!\d)|[点时](?:\s*(半|(?:[0-5]?\d|[零一二三四五六七八九十]{1,3})\s*分))?)";

    // Activity notices ask whether a person should come. The conclusion leads with the
    // what/when/where answer, then explains a check-in only when the source has one.
    private const string FieldLabels = @"(?:活动(?:名称|时间|地点)|讲座(?:名称|时间|地点)|名称|时间|地点|场地|主题|承办|内容|要求|签到(?:时间)?|报名(?:链接|入口|地址|方式)|" + Credit + @")\s*[：:]";
    private const string Credit = @"二课(?:分|学分|积分)|第二课堂(?:分|学分|积分)";
    private const string ActivityTemplateCue = @"(?:活动|讲座)(?:名称|时间|地点|的通知|通知)|(?:举办|举行|开展|开设).{1,55}(?:活动|讲座)|签到|报名链接|二课分|讲座单";

    // This is intentionally not a neural summarizer: monitors need exactly the old
    // goals, deadlines, places, links, conditions and consequences repeated reliably.
    private sealed class Candidate
    {
        /// <summary>
        /// Text is the sentence, and Index is its position in the deduplicated pool, used for ties
        /// and final order. Base is a position and length score, and Tags are the Signals indices
        /// it matches.
        /// </summary>
        public string Text;
        public int Index;
        public double Base;
        public int[] Tags;
    }
    private const string Introduction = @"^(?:(?:尊敬的[^，。！？：\n]{1,18}|各位[^，。！？：\n]{1,12})[：:，,]\s*|(?:您|大家|你们)好[！!。．，,：:\s]+)+";
    private const string Boilerplate = @"^(?:(?:特此通知|望周知|敬请周知|请相互转告|感谢(?:大家|您的|各位的)?(?:理解|配合|支持)(?:(?:与|和)(?:理解|配合|支持))?|请大家积极配合)[！!。.;；\s]*|(?:为了|为进一步|为切实|为更好地).*)$";
    /// <summary>
    /// The categories are time, place, action, contact and audience, in that order. Indices must
    /// stay aligned with Weights.
    /// </summary>
    private static readonly string[] Signals = {
        @"\d+\s*(?:年|月|日|点|时|分钟|[:：])|周[一二三四五六日天]|星期|今天|明天|上午|下午|截至|截止|之前|前完成",
        @"地点|地址|会议室|教室|礼堂|服务大厅|楼[东南西北]侧|\d+\s*(?:楼|层|号楼)|线上|链接|https?://",
        @"请|须|需|务必|应当|缴费|携带|准时|报名|填写|确认|签到|提交|上传|参加|暂停|恢复|取消|截止",
        @"联系电话|联系[人方式]|咨询|邮箱|\d{11}",
        @"全体|各部门|各班|师生|同学|员工|家长|业主|居民",
    };
    private static readonly double[] Weights = { 3.5, 2.5, 3.0, 2.0, 1.0 };

    public static string Summarize(string original)
    {
        var source = original.Trim();
        if (source.Length == 0) return "";
        // This flag controls link filtering, the rewrite, and whether the activity cue is tested
        // on the rewritten body or the raw source.
        bool addressedToMonitor = ClassMonitorWording.IsAddressedToMonitor(source);
        // Linked material is extracted first and listed after the summary.
        var links = new List<string>();
        var seen = new HashSet<string>(StringComparer.Ordinal);
        // Each link is cut from the body, leaving only a trimmed closing bracket. Links judged
        // internal for monitor notices are dropped, not listed. Duplicates are listed once, in
        // first-seen order.
        var body = Links.Replace(source, match => {
            var preceding = match.Index > 0 ? source[match.Index - 1] : '\0';
            var link = TrimClosingBracket(match.Value, preceding);
            if (!addressedToMonitor || !ClassMonitorWording.IsInternalLink(source, match.Index))
                if (seen.Add(link)) links.Add(link);
            return match.Value.Substring(link.Length);
        });
        if (body != source) {
            // A link renderer can expose its wrapper. Remove the wrapper shapes that are
            // certain to be residue, while leaving ordinary notice punctuation unchanged.
            body = Regex.Replace(body, @"\([ \t]*\)|\[[ \t]*\]|<[ \t]*>|（[ \t]*）|【[ \t]*】", "");
            body = EmptyLinkLine.Replace(body, "");
            // Inline text, such as “报名链接：，”, has no visible reader value any more.
            if (links.Count > 0) body = RemoveSignupLabels(body);
            body = body.Trim();
        }

        // Keep this boundary deliberately conservative: a generic proposal or resolution
        // must not lose a real rationale merely because it contains the word “活动”.
        if (ActivityPurpose.IsEvent(source) || Regex.IsMatch(source, ActivityTemplateCue)) body = ActivityPurpose.Remove(body);

        ClassMonitorWording audienceWording = addressedToMonitor ? ClassMonitorWording.Rewrite(body) : null;
        if (audienceWording != null) { body = audienceWording.Text; if (body.Length == 0) return ""; }
        // Extract the event's essential attributes first (“讲座名称：……”). Use its
        // readable intro clause, while optional closing guidance is summarized separately.
        string activity = Regex.IsMatch(addressedToMonitor ? body : source, ActivityTemplateCue) ? SummarizeActivity(body) : null;
        string baseSummary = activity ?? SummarizeGeneral(body, 3, addressedToMonitor);
        if (audienceWording != null && baseSummary.Length > 0) {
            // Surface the instruction of a third-person directive in addition to its access point.
            if (activity != null && audienceWording.Instructions.Length > 0)
                baseSummary += "。" + Environment.NewLine + SummarizeGeneral(string.Join(Environment.NewLine, audienceWording.Instructions), 2);
            baseSummary = "同学们，" + baseSummary;
        }
        if (links.Count == 0) return baseSummary;
        var extractedLinks = "链接：" + Environment.NewLine + string.Join(Environment.NewLine, links);
        if (baseSummary.Length == 0) return extractedLinks;
        // A non-monitor activity summary continues with "，", giving e.g. "讲座名，6月10日
        // 14点宏文楼105，不盖章，链接：…". Otherwise links go on a new line.
        return baseSummary + (activity != null && !addressedToMonitor ? "，" : Environment.NewLine) + extractedLinks;
    }

    /// <summary>
    /// A label at the start of a line is removed with its punctuation. Example: "已开放。报名链接：，请尽快"
    /// keeps before "。" and yields "已开放。请尽快". "详情见下，报名链接：。" returns after and yields "详情见下。".
    /// </summary>
    private static string RemoveSignupLabels(string body) => InlineSignupLabel.Replace(body, match => {
        if (match.Index == 0 || body[match.Index - 1] == '\n') return "";
        var before = match.Groups["before"].Value;
        var after = match.Groups["after"].Value;
        // After a sentence boundary, only the opening “，” is a bad
        // dangler. Ordinary sentence-ending periods and any explanatory clause are kept.
        if (Regex.IsMatch(after, @"[。！？!?]") && !Regex.IsMatch(before, @"[。！？!?]")) return after;
        if (before.Trim().Length > 0 || after.Length == 0) return before;
        // A line ending in “报名链接：” followed by a real next line must become that next
        // line, rather than being deleted together with its punctuation.
        return after;
    });
    /// <summary>
    /// Lines are trimmed and leading emoji, symbol runs and short bracketed tags are stripped, so
    /// labels sit at line start for ReadField.
    /// </summary>
    private static string SummarizeActivity(string source)
    {
        var lines = Regex.Split(source, @"\r?\n").Select(line =>
            Regex.Replace(line.Trim(), @"^(?:[\u200d\ufe0f\u2300-\u23ff\u2500-\u27bf]+|[\ud83c-\ud83e][\udc00-\udfff]|\[[^\]\n]{1,8}\]|\s)+", ""))
            .Where(line => line.Length > 0).ToArray();
        var name = ReadName(lines);
        if (name.Length == 0) return null;
        // A sentence such as “将于6月10日举行” stands in when no time field exists.
        var timingSentence = lines.FirstOrDefault(line => Regex.IsMatch(line, @"(?:将|定|拟)?于\s*(?:\d{1,4}\s*[年/月.-]|今天|明天|后天|本周|下周)") && Regex.IsMatch(line, "举行|举办|开展|开讲|开始")) ?? "";
        var when = ReadField(lines, @"活动时间|讲座时间|举办时间|开始时间|时间") ?? timingSentence;
        var date = Regex.Replace(Regex.Match(when, CalendarDate).Value, @"\s", "");
        // A clock followed by 开始/开场/开讲 wins; otherwise the first clock that is not a check-in time.
        var clocks = Regex.Matches(when, Clock).Cast<Match>().ToArray();
        // Given "13:30签到，14:00开始", the first rule picks 14:00. Given "14:00-16:00", the second
        // rule picks 14:00.
        var best = clocks.FirstOrDefault(clock => Regex.IsMatch(when.Substring(clock.Index + clock.Length), @"^\s*(?:开始|开场|开讲)"))
            ?? clocks.FirstOrDefault(clock => !Regex.IsMatch(when.Substring(clock.Index + clock.Length), @"^\s*(?:开始)?签到"));
        var time = ClockText(best, true);
        var venue = ReadField(lines, @"活动地点|讲座地点|举办地点|活动地址|会场|地点|场地")
            ?? Regex.Match(timingSentence, @"在\s*([^，。；;]+?)\s*(?:举行|举办|开展|开讲|开始)").Groups[1].Value;
        // A space is added only after a date ending in a digit, e.g. "6/10 14点", never after
        // "6月10日".
        var dateAndTime = string.Join(Regex.IsMatch(date, @"\d$") ? " " : "", new[] { date, time }.Where(HasText));
        if (dateAndTime.Length == 0 && venue.Length == 0) return null;
        // ReadStamp always returns text, so every activity summary ends with a stamp statement.
        // Date/time and venue are joined with no separator.
        return string.Join("，", new[] { name, dateAndTime + venue, ReadCheckIn(lines), ReadCredit(source), ReadStamp(source) }.Where(HasText));
    }

    private static string ReadField(string[] lines, string labels)
    {
        // A label must start the line or follow a space or separator, so "签到时间：" is not read as
        // "时间：".
        var pattern = @"(?:^|[ \t，,；;。])(?:" + labels + @")\s*[：:]\s*(.*)$";
        for (int l = 0; l < lines.Length; l++) {
            var match = Regex.Match(lines[l], pattern);
            if (!match.Success) continue;
            var value = match.Groups[1].Value;
            // An empty value after the colon means the value is the whole next line.
            if (value.Length == 0 && l + 1 < lines.Length) value = lines[l + 1];
            // Same-line fields are allowed for punctual data, e.g.
            // "时间：6月10日15:30，地点：宏文楼105，二课分：1"。
            var nextField = Regex.Match(value, FieldLabels);
            // For "6月10日15:30，地点：宏文楼105，二课分：1", the value is cut at "地点：", and trailing
            // punctuation is removed, giving "6月10日15:30".
            if (nextField.Success) value = value.Substring(0, nextField.Index);
            value = Regex.Replace(value, @"[\s，,；;。]+$", "");
            if (value.Length > 0) return value;
        }
        return null;
    }
    private static string ReadName(string[] lines)
    {
        string name = ReadField(lines, @"活动名称|讲座名称|活动名|讲座题目|名称");
        // The fallback is first a "关于…通知" title, then a line naming an event kind that has no
        // colon or period and does not begin like an instruction.
        if (name == null) name = lines.FirstOrDefault(line => Regex.IsMatch(line, @"关于.{1,90}通知[：:]?$"))
            ?? lines.FirstOrDefault(line => Regex.IsMatch(line, @"活动|讲座|论坛|课程|讲堂|课堂|分享会|比赛|工作坊") && !Regex.IsMatch(line, @"[:：。；]|^(?:请|本次|参加|报名|可|不)")) ?? "";
        name = Regex.Split(name, @"[｜|]")[0];
        name = Regex.Replace(name, @"^关于\s*(?:(?:举办|举行|开展|开设|组织|参加)\s*)?", "");
        name = Regex.Replace(name, @"(?:的)?通知[：:]?$", "");
        name = Regex.Replace(name, @"\s*第\s*[零〇一二三四五六七八九十百\d]+\s*期(?:\s*活动)?\s*(?:的)?$", "");
        // Example: "关于举办“青年说”第三期活动的通知" loses 关于举办, 的通知, 第三期活动 and the quotes, giving "青年说".
        return Regex.Replace(name, @"^[“”「」『』""\s]+|[“”「」『』""\s]+$", "").Trim();
    }
    /// <summary>
    /// With usePoint, ":00" becomes the 点 form, so "14:00" becomes "14点". Other colon times get a
    /// two-digit hour, e.g. "09:30". A numeric 点 hour is normalized, so "09点" becomes "9点".
    /// </summary>
    private static string ClockText(Match clock, bool usePoint)
    {
        if (clock == null || !clock.Success) return "";
        var period = clock.Groups[1].Value; var hour = clock.Groups[2].Value; var minutes = clock.Groups[3].Value;
        if (minutes.Length > 0) {
            if (!usePoint || minutes != "00") return period + hour.PadLeft(2, '0') + ":" + minutes;
        }
        if (int.TryParse(hour, out var h)) hour = h.ToString();
        return period + hour + "点" + Regex.Replace(clock.Groups[4].Value, @"\s", "");
    }
    private static string ReadCheckIn(string[] lines)
    {
        var check = Regex.Match(ReadField(lines, @"签到时间|签到") ?? "", Clock);
        if (check.Success) return ClockText(check, false) + "签到";
        foreach (var line in lines) {
            var inline = Regex.Match(line, "(" + Clock + @")\s*(?:开始)?签到");
            if (!inline.Success) inline = Regex.Match(line, @"签到(?:时间)?\s*(?:[：:]|从|为|于)?\s*(" + Clock + @")");
            // Clock is wrapped in an outer group here, which shifts its groups by one. Re-matching
            // group 1 realigns them for ClockText.
            if (inline.Success) return ClockText(Regex.Match(inline.Groups[1].Value, Clock), false) + "签到";
        }
        return "";
    }
    /// <summary>
    /// Only the first clause mentioning credit is read. Negation gives "不加二课分", and undecided
    /// wording gives "". "可获得0.5个二课分" becomes "可加0.5二课分", and "二课分：1" becomes "可加1二课分".
    /// </summary>
    private static string ReadCredit(string source)
    {
        var part = source.Split(new[] { '，', ',', '。', '；', ';', '！', '？', '!', '?', '\n' }).FirstOrDefault(item => Regex.IsMatch(item, Credit)) ?? "";
        if (Regex.IsMatch(part, @"(?:不(?:可|能|会|再)?|无)(?:加|计入|获得|提供)?\s*(?:[\d.]+\s*)?(?:" + Credit + @")")) return "不加二课分";
        if (Regex.IsMatch(part, "是否|待定|待确认")) return "";
        var score = Regex.Match(part, @"([0-9]+(?:\.[0-9]+)?)\s*(?:个)?\s*(?:" + Credit + @")|(?:" + Credit + @")\s*[：:]?\s*([0-9]+(?:\.[0-9]+)?)\s*分?");
        if (!score.Success && !Regex.IsMatch(part, @"(?:可|能|有|加|获|提供|奖励|计入|发放).{0,8}(?:" + Credit + @")")) return "";
        return "可加" + (score.Groups[1].Success ? score.Groups[1].Value : score.Groups[2].Value) + "二课分";
    }
    private static string ReadStamp(string source)
    {
        // Explicit negations are unambiguous: “不需要盖章/不可以填入讲座单”.
        var stamp = Regex.Replace(source, @"(?:不需要|不需|无需|无须|不必|不用|不予|不能|不可|不再|不)\s*(?:另外|另行|现场|统一)?\s*盖章", "");
        stamp = Regex.Replace(stamp, @"(?:不可以|不可|不能|不得|不)\s*(?:填入|计入|登记到)\s*讲座(?:记录)?单", "");
        return Regex.IsMatch(stamp, "盖章|可(?:以)?\\s*(?:填入|计入|登记到)\\s*讲座(?:记录)?单") ? "要盖章" : "不盖章";
    }
    private static string TrimClosingBracket(string link, char opening)
    {
        // Only remove a closing bracket that belongs to a visible outer containing notation.
        char closing = opening == '(' ? ')' : opening == '[' ? ']' : '\0';
        return link[link.Length - 1] == closing && link.Count(c => c == closing) > link.Count(c => c == opening) ? link.Substring(0, link.Length - 1) : link;
    }

    // Boilerplate is dropped for ordinary notices. Actual restrictions in it are kept.
    // prioritizeInstructions favours sentences that tell the reader what to do.
    private static string SummarizeGeneral(string source, int limit = 3, bool prioritizeInstructions = false)
    {
        var lines = Regex.Split(source, @"\r?\n").Select(line => Regex.Replace(line.Trim(), Introduction, ""));
        var sentences = lines.SelectMany(line => Regex.Split(line, @"(?<=[。；！？!?;])\s*|(?<=\.)[ \t]+")).Select(line => Regex.Replace(line.Trim(), Introduction, ""))
            .Where(line => Regex.IsMatch(line, @"[\p{L}\p{N}]")).ToArray();
        // Boilerplate survives if it carries a time signal, or is longer than 28 characters with
        // an action word. If everything is boilerplate, all sentences are kept.
        var specific = sentences.Where(line => !Regex.IsMatch(line, Boilerplate) || Regex.IsMatch(line, Signals[0]) || line.Length > 28 && Regex.IsMatch(line, Signals[2])).ToArray();
        var remaining = specific.Length > 0 ? specific : sentences;
        // Index is assigned after Distinct, so it reflects pool order. Base examples: the first
        // sentence gets +2.5, 14+ characters +1, "现将…通知如下" −3, and an instruction +4 when
        // prioritized.
        var pool = remaining.SelectMany(SplitLong).Distinct().Select((line, index) => new Candidate
        {
            Text = line,
            Index = index,
            Base = (index == 0 ? 2.5 : 0) + (line.Length >= 14 ? 1 : 0)
                 - (Regex.IsMatch(line, @"有关事项如下|现将.+通知如下") ? 3 : 0)
                 + (prioritizeInstructions && Regex.IsMatch(line, @"^请|交给我|不要|不得|务必") ? 4 : 0),
            Tags = Enumerable.Range(0, Signals.Length).Where(tag => Regex.IsMatch(line, Signals[tag], RegexOptions.IgnoreCase)).ToArray(),
        }).ToList();
        // This is reached when no sentence has a letter or digit. The input is then returned
        // unchanged.
        if (pool.Count == 0) return source;
        var selected = new List<Candidate>();
        var covered = new HashSet<int>();
        while (pool.Count > 0 && selected.Count < limit) {
            // Tags already covered count 0.65. A time plus action sentence scores 6.5 plus Base,
            // while a later time-only sentence adds just 2.275.
            Func<Candidate, double> score = item => item.Base + item.Tags.Sum(tag => Weights[tag] * (covered.Contains(tag) ? .65 : 1.0));
            var best = pool.OrderByDescending(score).ThenBy(item => item.Index).First();
            // The first pick is always taken. Later ones need a score of at least 1.
            if (selected.Count > 0 && score(best) < 1) break;
            selected.Add(best);
            covered.UnionWith(best.Tags);
            pool.Remove(best);
        }
        // Picked sentences are put back in reading order.
        return string.Join(Environment.NewLine, selected.OrderBy(item => item.Index).Select(item => CleanEnding(item.Text)));
    }
    private static IEnumerable<string> SplitLong(string sentence)
    {
        // Longer text is split after "，：、" or ", ", with at least 45 characters per chunk. A
        // single piece longer than 145 still passes whole.
        if (sentence.Length <= 145) { yield return sentence; yield break; }
        var current = "";
        foreach (var piece in Regex.Split(sentence, @"(?<=[，：、])\s*|(?<=,)[ \t]+")) {
            if (current.Length >= 45 && current.Length + piece.Length > 145) { yield return current; current = ""; }
            current += piece;
        }
        if (current.Length > 0) yield return current;
    }
    private static string CleanEnding(string sentence)
    {
        var text = Regex.Replace(sentence, @"[、，,；;：:\s]+$", "");
        // Text elements are counted, not UTF-16 chars, so truncation never splits a surrogate pair
        // or combining sequence. A bare URL is never cut.
        if (new StringInfo(text).LengthInTextElements > 180 && !Regex.IsMatch(text, @"^https?://\S+$", RegexOptions.IgnoreCase)) return string.Concat(StringInfo.GetTextElementEnumerator(text).AsSequence().Take(176)) + "…";
        // CJK text gets "。", and other text gets ".". Text already ending in terminal punctuation
        // or a URL is left alone.
        return Regex.IsMatch(text, @"[。！？.!?…]$|https?://\S+$", RegexOptions.IgnoreCase) ? text : text + (Regex.IsMatch(text, @"\p{IsCJKUnifiedIdeographs}") ? "。" : ".");
    }
    private static IEnumerable<string> AsSequence(this TextElementEnumerator elements)
    {
        while (elements.MoveNext()) yield return elements.GetTextElement();
    }
    /// <summary>
    /// Used as a filter to drop empty parts before joining.
    /// </summary>
    private static bool HasText(string value)
    {
        return value.Length > 0;
    }
}
