/*
 * Turns Chinese class notices into text for students. ClassMonitorWording takes a notice that
 * staff address to class monitors and removes labels and speaker prefixes. It then splits the
 * notice into clauses, drops work meant only for monitors, and rewrites what is left in the
 * monitor's voice. ActivityPurpose detects event notices and removes statements of an event's
 * goals while keeping the time, place and other arrangements. Everything is static and
 * regex-driven, and the only state is local flags that carry from one clause or sentence to the
 * next in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace NoticeScribe
{
    /// <summary>
    /// Rewrite is the only way to build an instance. It holds the joined rewritten lines and the
    /// subset of lines judged to be instructions to students.
    /// </summary>
    internal sealed class ClassMonitorWording
    {
        /// <summary>
        /// Removes a prefix such as "X老师：" or "教务处通知:" at the start of any line. The who group
        /// keeps up to eight characters before 老师 or 辅导员 so Rewrite can name the speaker. Speaker
        /// is a const, so using it before its declaration is valid.
        /// </summary>
        private static readonly Regex SpeakerLabel = new Regex("^" + Speaker + @"(?:说|通知)?[ \t]*[：:][ \t]*", RegexOptions.Multiline);
        private static readonly Regex MessageLabel = new Regex(@"^[ \t]*(?:【(?:重要)?通知】|【群公告】|\[通知\]|@(?:所有人|全体成员))[ \t]*", RegexOptions.Multiline);

        private const string Monitor = @"(?:(?:各位|各班(?:的)?|各班级(?:的)?|本班(?:的)?|每班(?:的)?|全体|所有(?:的)?)\s*)?班长们?";
        private const string Students = @"(?:(?:本班|各班|全班|班里|你们班|各自班级|全体|所有)(?:的)?)?(?:同学们?|学生|大家)";
        private const string Ask = @"(?:另请|请|烦请|麻烦|辛苦|劳烦|要求|由|交由)";
        private const string Speaker = @"(?<who>[^，。！？：:\r\n]{0,8}(?:老师|辅导员)|教务处|学院领导|院领导|领导|年级主任)";
        private const string AdminVerb = @"(?:汇总|统计|上报|汇报|报送|报给|反馈给|整理名单|收齐|收集)";
        /// <summary>
        /// Optional adverbs, then an optional deadline ending in 前 or 之前, then an optional
        /// 将名单-style object, then a reporting verb, as in "最迟周五前将名单汇总".
        /// </summary>
        private const string AdminStart = @"(?:(?:统一|及时|再|然后|最后|随后|务必|请|并)\s*)*(?:(?:在|于|最迟|截至|今天|今晚|明天|明早|明晚|后天|本周|下周|周[一二三四五六日天]|上午|下午|晚上|\d)[^，。；\r\n]{0,20}(?:之前|以前|截止后|前)\s*)?(?:(?:将|把)(?:名单|结果|材料|表格|报名信息)\s*)?" + AdminVerb;
        /// <summary>
        /// The greeting must end at punctuation or at the end of a line, so "班长负责…" is not taken as
        /// a salutation.
        /// </summary>
        private const string AddressPattern = Monitor + @"(?:[、和及](?:团支书|班委))?(?:大家好|你们好|好|注意(?:一下)?)?[ \t]*(?:[，,：:！!]|\r?$)";
        private const string OrderPattern = Ask + @"\s*" + Monitor + @"\s*[，,：:]?\s*";

        private static readonly Regex Salutation = new Regex("^" + AddressPattern);
        private static readonly Regex DirectOrder = new Regex("^" + OrderPattern);
        private static readonly Regex MonitorActor = new Regex("^" + Monitor + @"\s*(?:负责|务必|需要|须|要|应|统一|及时|提前|请|麻烦|在|于|把|将|转发|通知|提醒|组织|安排|收集|收齐|汇总|统计|上报|报送|到|参加)");
        private static readonly Regex StudentActor = new Regex(@"^(?:请|让|要求)?\s*(?:(?:明天|明早|明晚|今晚|今天|于|在)[^，。；]{0,18}?)?(?:" + Students + @"|[^，。；]{1,18}的同学们?)");
        private static readonly Regex Handoff = new Regex(@"^(?:(?:请|务必|麻烦|及时|尽快|统一|需要|负责|须|在班(?:级)?群(?:里|中)?|在群里)\s*)*(?:(?:今天|今晚|明天|本周|于|在)[^，。；：:\r\n]{0,18}前\s*)?(?:(?:转发(?:这条|以下|本条)?(?:通知)?(?:到|至|给)?(?:本班班群|班级群|班群|群里)|转发(?:以下|下面|这条|本条)(?:通知|消息)|(?:通知|提醒|告知|转告|组织|安排|要求|督促|转达给?|让)(?:一下|下)?\s*" + Students + @")|(?:把|将)(?:这条|本条|以下|下面的)?通知转发(?:到|至|给)(?:本班班群|班级群|班群|" + Students + @"))(?:认真阅读|查看下面的通知|以下事项|以下内容)?\s*[，,：:]?\s*");
        /// <summary>
        /// Splits at sentence punctuation and newlines, at a colon only before an order such as
        /// 请班长, and at a comma only when the next text starts a monitor order or task, a reporting
        /// step or a student phrase with a verb. Other commas stay inside a clause, so
        /// "明天交报名表，班长汇总后上报" splits only before 班长.
        /// </summary>
        private static readonly Regex Clause = new Regex(@"[。！？；;\r\n]+|[：:](?=\s*" + Ask + @"\s*" + Monitor + @")|[，,](?=\s*(?:" + Ask + @"\s*" + Monitor + "|" + Monitor + @"(?:负责|须|提前|统一|在|于|汇总|上报|统计)|(?:材料|名单|表格|结果|报名信息)?由\s*" + Monitor + "|" + AdminStart + @"|(?:请|让|要求)?\s*" + Students + @"(?:请|须|要|可以|需|务必|不用|不必|不需要|填写|提交|参加|到|把)))");
        /// <summary>
        /// Matches clauses that are only staff work: "名单由班长…", a reporting step, "收齐后…", or a bare
        /// label such as "汇总表：".
        /// </summary>
        private static readonly Regex InternalWork = new Regex(@"^(?:(?:名单|材料|结果|表格|报名信息)\s*)?由\s*" + Monitor + "|^(?:" + AdminStart + @"|(?:收齐|统计|汇总|整理|核对|收集)后)|^(?:汇总|上报|报送|统计)(?:表|链接|入口|地址|方式)\s*[：:]?$");

        public string Text { get; private set; }
        public string[] Instructions { get; private set; }

        public static bool IsAddressedToMonitor(string source)
        {
            // Labels are removed first so that "【通知】张老师：同学们，…" is judged by its 同学们 greeting.
            string text = SpeakerLabel.Replace(MessageLabel.Replace(source, ""), "").TrimStart();
            // A notice that opens by greeting students counts as addressed to students even if it
            // mentions monitors later.
            if (Regex.IsMatch(text, @"^(?:(?:【通知】|通知[：:])\s*)?(?:各位|亲爱的)?(?:同学们?|全体学生)[，,：:！!]")) return false;
            return Regex.IsMatch(text, @"(?:^|[：:，,。；！？\r\n])\s*(?:" + AddressPattern + "|" + OrderPattern + @"|(?:(?:各位|各班|各班级|本班|每班|全体)班长|班长们)\s*(?:负责|务必|须|要|请|麻烦|注意|通知|提醒|安排|转发|收集|收齐|统计|汇总|上报))", RegexOptions.Multiline);
        }

        /// <summary>
        /// Decides whether the link starting at index is meant for monitors. It checks the text
        /// before the link on the same line, or the whole previous line when that text is blank,
        /// for a trailing label such as 汇总表： or 班长专用.
        /// </summary>
        public static bool IsInternalLink(string source, int index)
        {
            // The search starts at index - 1, so a newline just before the link gives an empty
            // current text, and with no newline at all lineStart is -1. Example: with
            // "上报入口：\nhttp…" and index just past \n, current is empty, the previous line "上报入口："
            // matches, and the result is true.
            int lineStart = source.LastIndexOf('\n', Math.Max(index - 1, 0));
            string current = source.Substring(lineStart + 1, index - lineStart - 1).Trim();
            if (current.Length == 0 && lineStart > 0)
            {
                int previousStart = source.LastIndexOf('\n', lineStart - 1) + 1;
                current = source.Substring(previousStart, lineStart - previousStart).Trim();
            }
            return Regex.IsMatch(current, @"(?:汇总|上报|报送|班长专用)(?:表|链接|入口|地址|网址)?\s*[：:]?\s*$");
        }

        public static ClassMonitorWording Rewrite(string source)
        {
            // Message labels are removed first so that a speaker label written after 【通知】 sits at
            // the start of the line.
            string text = MessageLabel.Replace(source, "");
            Match speaker = SpeakerLabel.Match(text);
            // The first speaker found replaces the teacher's 我 later on, and 通知发布人 is used when
            // there is none.
            string teacher = speaker.Success ? speaker.Groups["who"].Value.Trim() : "通知发布人";
            text = SpeakerLabel.Replace(text, "");
            List<string> messages = new List<string>();
            List<string> instructions = new List<string>();
            bool directed = false;
            foreach (string rawClause in Clause.Split(text))
            {
                string clause = rawClause.Trim().Trim('“', '”', '「', '」');
                // A clause that was only a greeting becomes empty here and is skipped.
                clause = Salutation.Replace(clause, "").Trim();
                clause = Regex.Replace(clause, @"^(?:大家好|你们好)[，,：:！!\s]+", "");
                if (clause.Length == 0) continue;
                Match leadingOrder = DirectOrder.Match(clause);
                // A clause led by 请班长 or by 班长 plus a task verb is work for the monitor. Its
                // prefix is cut so the hand-off test sees the action, so "请班长转发到班群" becomes
                // "转发到班群".
                bool monitorActor = leadingOrder.Success || MonitorActor.IsMatch(clause);
                if (leadingOrder.Success) clause = clause.Substring(leadingOrder.Length);
                else if (monitorActor) clause = Regex.Replace(clause, "^" + Monitor + @"\s*(?:负责|需要|须|要|应|请)?\s*", "");
                Match handoff = Handoff.Match(clause);
                // After a hand-off the clause is text for students and no longer monitor work.
                // directed stays set for every later clause.
                if (handoff.Success)
                {
                    // Once any hand-off such as "转发到班群" is seen, directed stays true for the rest
                    // of the message. Later clauses then escape the staff-only filters below.
                    directed = true;
                    clause = clause.Substring(handoff.Length).Trim(' ', '“', '”', '「', '」');
                    monitorActor = false;
                }
                // Monitor tasks are never passed on as written, and only a collection from
                // students becomes a request. For example, "收集同学们的身份证复印件后汇总" yields
                // "请大家把身份证复印件交给我". Any other monitor task is dropped.
                if (monitorActor)
                {
                    Match sourceItems = Regex.Match(clause, @"(?:向(?:本班|各班|班里)?(?:的)?同学(?:们)?(?:收集|收取)|(?:收集|收取|收齐)(?:本班|各班|班里)?(?:的)?同学(?:们)?的)(?<items>[^，。；：:]{1,35}?)(?=并|之后|后(?:再|统|汇|上|报|发|交)|[，,]|$)");
                    // A fallback for named document types collected without any mention of
                    // students.
                    if (!sourceItems.Success) sourceItems = Regex.Match(clause, @"(?:收集|收取|收齐)(?:本班|各班|所有|全部)?(?:的)?(?<items>报名表|申请表|登记表|回执单?|作业|证明材料|申请材料|报名材料)");
                    if (sourceItems.Success) Add(messages, instructions, "请大家把" + sourceItems.Groups["items"].Value.Trim() + "交给我", true);
                    continue;
                }

                bool studentActor = StudentActor.IsMatch(clause);
                if (!studentActor && InternalWork.IsMatch(clause)) continue;
                if (Regex.IsMatch(clause, @"^(?:辛苦(?:大家|各位)?|收到请回复|请转发|转发一下|请查收|通知|班长群通知)[！!：:]?$")) continue;
                // Before any hand-off, a clause that opens like an order and reaches a meeting,
                // report or check-in word within 25 characters is taken as monitor-only. Clauses
                // with a student actor are kept.
                if (!directed && !studentActor && Regex.IsMatch(clause, @"^(?:请|务必|须|要|不要|不得|记得|于|在|明天|明早|明晚|今晚|今天|后天|本周|下周|周[一二三四五六日天]|上午|下午|\d).{0,25}(?:开会|参会|碰头|汇总|上报|统计|发给我|反馈|收集|签到|集合|报到|填报)")) continue;
                if (!directed && Regex.IsMatch(clause, @"^关于(?:做好|开展|进行)?(?:汇总|汇报|上报|统计|报送).{0,20}(?:的)?通知$")) continue;
                // Cuts a trailing reporting step, so "周五前交表然后统一上报" becomes "周五前交表".
                if (!studentActor) clause = Regex.Replace(clause, @"(?:并|然后|随后|再|之后)\s*(?:(?:请|由)\s*" + Monitor + @"\s*)?" + AdminStart + ".*$", "");
                // The monitor now speaks, so the teacher's 交给我 becomes 交给 plus the speaker's name,
                // and then 交给班长 becomes 交给我. Running these two replacements in the other order
                // would turn the new 我 into the teacher's name. The (?!们) lookahead leaves 我们
                // alone.
                clause = Regex.Replace(clause, @"(提交给|交给|发给|反馈给|报给|联系)(?:我|本人)(?!们)", "$1" + teacher);
                clause = Regex.Replace(clause, @"(提交给|交给|发给|交到|联系|找|报给)" + Monitor, "$1我");
                clause = clause.Replace("你们班", "我们班");
                clause = Regex.Replace(clause, @"^请\s*"+Students, "请大家");
                clause = Regex.Replace(clause, @"^"+Students+@"[ \t]*[，,：:]", "");
                if (Regex.IsMatch(clause, @"^(?:务必|不要|不得|记得|须|需要)")) clause = "请大家" + clause;
                // After a hand-off, a bare action such as "明天到操场集合" becomes "请大家明天到操场集合".
                if (handoff.Success && !studentActor && Regex.IsMatch(clause, @"^(?:(?:按|在|于|明天|明早|明晚|今天|今晚|本周|下周|提前|于|积极|踊跃|按时|及时).{0,30}?)?(?:到|集合|填|交|把|提交|参加|报名|签到|穿|带|完成|发给|扫描|领取)")) clause = "请大家" + clause;
                bool instruction = Regex.IsMatch(clause, @"^请|(?:交给|发给|提交给)我|不要|不得|务必") || studentActor;
                Add(messages, instructions, clause, instruction);
            }
            // Distinct removes repeated instructions, while Text keeps every line in its original
            // order.
            return new ClassMonitorWording { Text = String.Join(Environment.NewLine, messages), Instructions = instructions.Distinct().ToArray() };
        }

        private static void Add(List<string> messages, List<string> instructions, string clause, bool instruction)
        {
            clause = clause.Trim().Trim('，', ',', '：', ':', '“', '”', '「', '」').Trim();
            // A clause with no letter or digit, such as punctuation alone, is dropped.
            if (!Regex.IsMatch(clause, @"[\p{L}\p{N}]")) return;
            messages.Add(clause);
            if (instruction) instructions.Add(clause);
        }
    }

    internal static class ActivityPurpose
    {
        private const string EventType = @"(?:活动|讲座|比赛|竞赛|赛事|分享会|交流会|运动会|沙龙|工作坊|展演|培训|宣讲会|论坛|球赛)";
        private const string GoalVerb = @"(?:培养|提升|增强|提高|强化|锻炼|锤炼|弘扬|丰富|营造|促进|激发|树立|锻造|塑造|深化|增进|倡导|展现)";
        private const string GoalSubject = @"(?:学生|同学|青年|参与者|大家|师生|校园|精神|意识|能力|素养|友谊|交流|文化|氛围|品格|风采|兴趣|技能|情怀|意志|习惯|团结|合作|视野|校园生活)";
        private const string Action = @"(?:报名|签到|集合|入场|到场|参加|报到|填写|提交|上传|领取|举办|举行|开展|组织|开赛|开讲|开始)";
        private const string Arrangement = @"(?:(?:报名|签到|集合|活动|比赛|讲座|开赛|举办|参加|入场|提交|报到|活动报名)?(?:名称|题目|主题|时间|地点|地址|对象|要求|内容|流程|安排|方式|人数|链接|截止日期|截止时间)|主办(?:单位)?|承办(?:单位)?|联系电话|联系人|注意事项|活动规则|参赛资格)";
        private static readonly Regex EventContext = new Regex(EventType + @"(?:名称|时间|地点|的通知|通知)|(?:举办|举行|开展|开设|组织).{0,55}" + EventType + @"|(?:本次|此次|该|这场)(?:活动|讲座|比赛|赛事)|活动(?:目的|宗旨|意义|目标)", RegexOptions.Compiled);
        private static readonly Regex SectionLabel = new Regex(@"^(?:(?:活动|举办|开展|赛事|比赛|讲座|培训)?(?:背景[与和及、])?(?:目的|宗旨|意义|目标)(?:[与和及、](?:目的|宗旨|意义|目标))?|预期成效)\s*(?:[：:]|$)");
        /// <summary>
        /// Matches openers such as 为了, 旨在 and 以期, or a goal verb followed within 38 characters by a
        /// goal subject, as in "提升同学们的合作能力".
        /// </summary>
        private static readonly Regex PurposeStart = new Regex(@"^(?:在此|本着|进一步|着力)?(?:(?:(?:本次|此次|该|这场)?" + EventType + @"(?:的)?)?\s*(?:为(?:了|进一步|切实|更好地|" + GoalVerb + @")|旨在|意在|用意是|目的(?:是|在于)|以期|借此|希望通过|以[^，。；]{1,40}为(?:目的|宗旨))|(?:以|来|从而|进一步|更好地)?" + GoalVerb + @"(?=[^，。；]{0,38}" + GoalSubject + @"))");
        /// <summary>
        /// Matches practical openers: field labels such as 时间：, scheduling statements, requests,
        /// rules for participants, actions led by a time, and titles ending in 通知.
        /// </summary>
        private static readonly Regex PracticalStart = new Regex("^" + Arrangement + @"\s*[：:]|^(?:(?:我校|学校|学院|各学院|校团委|团委|(?:校|院)?学生会|主办方|本次活动|此次活动|活动|比赛|讲座)\s*)?(?:将|拟|定|决定|计划|现|特)(?:于|在|" + Action + @")|^(?:请|欢迎|有意|符合条件|想报名|报名截止|截止时间|联系人|联系电话|各位班长|各班班长|请各班|请班长|务必|必须|携带|穿着)|^(?:参赛者|报名者|参加者|参与者|参赛队伍|各参赛队)(?:须|需|应|请|可|携带|于|在)|^(?:(?:在|于)?(?:\d|明天|明早|明晚|今天|今晚|本周|下周|周[一二三四五六日天]|星期|上午|下午|活动当天))[^，。；]{0,32}" + Action + @"|^(?:报名|签到|集合|比赛|讲座|活动|入场)(?:时间|地点|要求|方式|于|设在|设有|定于|将于|已定|截止)|^(?:举办|举行|开展|开设|组织)[^，。；]{1,30}" + EventType + @"|^(?:[^，。；：:]{1,35})" + EventType + @"(?:的通知|通知)$");
        /// <summary>
        /// Zero-width split points before a field label that follows a space or a closing
        /// parenthesis, so "时间：周五 地点：操场" becomes two clauses.
        /// </summary>
        private static readonly Regex ArrangementBoundary = new Regex(@"(?<=[ \t])(?=" + Arrangement + @"[ \t]*[：:])|(?<=）)(?=" + Arrangement + @"[ \t]*[：:])|(?<=\))(?=" + Arrangement + @"[ \t]*[：:])");
        /// <summary>
        /// Strips bullets, symbol characters, emoji surrogate pairs and numbering such as 一、 or
        /// (2).
        /// </summary>
        private static readonly Regex ListMarker = new Regex(@"^(?:[\u2600-\u27bf\ufe0f*•▪\s]+|[\ud83c-\ud83e][\udc00-\udfff]|(?:[一二三四五六七八九十\d]+[、.)）]|[（(][一二三四五六七八九十\d]+[）)]))+\s*");
        private static readonly Regex InlineArrangement = new Regex(@"(?:我校|学校|学院|团委|校团委|学生会|主办方|活动|本次活动|比赛)(?:决定|将|拟|现|计划|定)(?:于|在|" + Action + @")");
        private static readonly Regex InlinePurpose = new Regex(@"[ \t]*[（(]?[ \t]*(?:为了|旨在|意在|以期|目的在于|以(?=" + GoalVerb + @"))");

        public static bool IsEvent(string source) { return EventContext.IsMatch(source); }

        public static string Remove(string source)
        {
            // The capturing split puts sentence bodies at even indexes and the punctuation that
            // followed each body at odd indexes, so the loop steps by two.
            string[] sentences = Regex.Split(source, @"([。！？!?；;\r\n]+)");
            StringBuilder result = new StringBuilder(source.Length);
            // section is true while purpose text is being dropped. sectionHasArrangement is set
            // only by a heading label and keeps section on across sentence ends until a practical
            // clause appears.
            bool section = false;
            bool sectionHasArrangement = false;
            for (int i = 0; i < sentences.Length; i += 2)
            {
                string body = sentences[i];
                string boundary = i + 1 < sentences.Length ? sentences[i + 1] : "";
                // Separators are commas or the zero-width label boundaries, which are captured as
                // empty strings.
                string[] parts = Regex.Split(body, @"([，,]|" + ArrangementBoundary.ToString() + @")");
                StringBuilder sentence = new StringBuilder(body.Length);
                for (int j = 0; j < parts.Length; j += 2)
                {
                    string clauseWithSeparator = parts[j];
                    string content = ListMarker.Replace(clauseWithSeparator.Trim(), "").TrimStart();
                    if (SectionLabel.IsMatch(content)) { section = true; sectionHasArrangement = true; continue; }
                    // If a purpose clause also contains an arrangement, the text from that point
                    // on is kept. For example, "为丰富校园生活学校将于周五举办运动会" keeps "学校将于周五举办运动会". Otherwise
                    // the clause is dropped and a section starts.
                    if (PurposeStart.IsMatch(content) && !IsActivityHeading(content))
                    {
                        Match inlineArrangement = InlineArrangement.Match(clauseWithSeparator);
                        if (!inlineArrangement.Success) { section = true; continue; }
                        clauseWithSeparator = clauseWithSeparator.Substring(inlineArrangement.Index);
                        content = clauseWithSeparator.TrimStart();
                    }
                    // Outside a section every clause is kept. Inside one, only a practical clause
                    // is kept, and that clause ends the section.
                    if (!section || PracticalStart.IsMatch(content))
                    {
                        if (section) { section = false; sectionHasArrangement = false; }
                        // Cuts a purpose tail that follows practical text in the same clause, so
                        // "周五举办讲座（旨在…" keeps "周五举办讲座". The cut is made only when the kept part is
                        // practical and does not end inside an open 《 or “ quote, and section then
                        // turns on to drop the clauses that follow.
                        Match mixedPurpose = InlinePurpose.Match(clauseWithSeparator);
                        if (mixedPurpose.Success && mixedPurpose.Index > 0 && !IsActivityHeading(content) && !Regex.IsMatch(content, @"^(?:(?:活动|比赛|讲座)?(?:名称|题目|主题))\s*[：:]"))
                        {
                            string retained = clauseWithSeparator.Substring(0, mixedPurpose.Index).TrimEnd();
                            if (PracticalStart.IsMatch(retained.TrimStart()) && !Regex.IsMatch(retained, @"[“「《][^”」》]*$"))
                            {
                                clauseWithSeparator = retained;
                                section = true;
                            }
                        }
                        // The separator is added only after earlier kept text, so dropping a
                        // leading clause leaves no stray comma.
                        if (j > 0 && sentence.Length > 0) sentence.Append(parts[j - 1]);
                        sentence.Append(clauseWithSeparator);
                    }
                }
                // A sentence dropped entirely inside a section also loses its punctuation. An
                // empty body outside a section still keeps its boundary, such as a blank line.
                if (sentence.Length > 0 || !section) result.Append(sentence).Append(boundary);
                // Unlabeled purpose text ends at sentence punctuation, but a newline alone does
                // not end it.
                if (!sectionHasArrangement && Regex.IsMatch(boundary, @"[。！？!?；;]")) section = false;
            }
            return result.ToString().Trim();
        }

        /// <summary>
        /// A title of up to 55 characters that ends in an event word plus 通知 is kept, even though
        /// its wording may match a purpose opener.
        /// </summary>
        private static bool IsActivityHeading(string text)
        {
            return Regex.IsMatch(text, @"^[^。]{1,55}" + EventType + @"(?:的通知|通知)$");
        }
    }
}
