/*
 * Turns a pair of code strings, as stored in a drive's database record, into a two-element string
 * array: a series label and a full catalogue-style order number. The single static method runs two
 * independent exact-text switches, the first on element 0 and the second on element 1, and writes
 * each result into its own slot of a fresh array. Nothing is shared between calls, so the result
 * depends only on the two input strings. Any code that is not listed, including null, yields "-"
 * in that slot, while the other slot is still resolved on its own.
 */
namespace InverterEdgeV32netcore;

public partial class InverterEdgeV32
{
    public partial class Program
    {
        /// <summary>
        /// 根据两个字符串订货号段返回产品型号和订货号
        /// </summary>
        /// <param name="ordernumbervalue">数据库读取的设备订货号</param>
        /// <returns>产品型号,订货号</returns>
        public static string[] OrderNumber(string[] ordernumbervalue)
        {
            // A new two-slot array is created on every call, so a caller may keep or change the
            // returned array without affecting later calls. Slot 0 is filled by the first switch
            // and slot 1 by the second. Both switches end in a default branch, so neither slot is
            // ever left null when the method returns normally.
            string[] OrderNumberlist = new string[2];



            #region 订货号1 系列判别
            // Element 0 is read before element 1 is touched. A null array throws
            // NullReferenceException here. An array with fewer than two items gets through this
            // switch and then throws IndexOutOfRangeException at the second one. The match is
            // ordinal and exact on the whole string: "100" matches, but " 100", "0100" or "100.0"
            // fall to the default. A null element matches no constant label and also lands in the
            // default branch. Elements beyond index 1 are ignored.
            switch (ordernumbervalue[0])
            {
                // Labels in this switch are not in numeric order and need not be, because a C#
                // string switch picks the one matching label wherever it sits. The compiler
                // rejects a duplicate label, so each code can map to only one series text, and a
                // new code can be added anywhere before the default.
                case "100":
                    OrderNumberlist[0] = "SINAMICS S";
                    break;
                case "112":
                    OrderNumberlist[0] = "PM220 (SINAMICS G120)";
                    break;
                case "113":
                    OrderNumberlist[0] = "PM230 (SINAMICS G120)";
                    break;
                case "114":
                    OrderNumberlist[0] = "PM240 (SINAMICS G120/S120)";
                    break;
                case "115":
                    OrderNumberlist[0] = "PM250 (SINAMICS G120/S120)";
                    break;
                case "116":
                    OrderNumberlist[0] = "PM260 (SINAMICS G120)";
                    break;
                case "118":
                    OrderNumberlist[0] = "SINAMICS G120 Px";
                    break;
                case "120":
                    OrderNumberlist[0] = "PM340 (SINAMICS G120/S120)";
                    break;
                case "130":
                    OrderNumberlist[0] = "PM250D (SINAMICS G120D)";
                    break;
                case "133":
                    OrderNumberlist[0] = "SINAMICS G120C";
                    break;
                case "140":
                    OrderNumberlist[0] = "SINAMICS G120X/G120XA";
                    break;
                case "142":
                    OrderNumberlist[0] = "SINAMICS G115D";
                    break;
                case "150":
                    OrderNumberlist[0] = "SINAMICS G";
                    break;
                case "151":
                    OrderNumberlist[0] = "PM330 (SINAMICS G120)";
                    break;
                // The two-digit code "86" is compared as text like every other label, so a value
                // stored with a leading zero or with padding would not reach this case and would
                // give "-". How the stored number is formatted into a string therefore decides
                // whether any label here can match.
                case "86":
                    OrderNumberlist[0] = "V90CU";
                    break;
                // "137" sits after "86", out of numeric order, and its position has no effect on
                // the result. Its text carries no bracketed family name. The same holds for "100",
                // "118", "133", "140", "142", "150" and "86", so slot 0 comes in two textual
                // forms.
                case "137":
                    OrderNumberlist[0] = "V90MM";
                    break;
                // Any code not listed above, and a null element, gives "-". The second switch
                // still runs afterwards, so a result can pair "-" in slot 0 with a real order
                // number in slot 1, or the reverse. The two codes are never checked against each
                // other.
                default:
                    OrderNumberlist[0] = "-";
                    break;
            }
            #endregion
            #region 订货号2 订货号判别
            // Element 1 is matched with the same exact, ordinal text rule as the first switch.
            // Every string this switch assigns, except for the "5870" entry, has one 18-character
            // layout: seven characters, a dash, five characters, a dash and four characters. For
            // example, "10015" gives "6SL3130-7TE21-6AXX". Entries are grouped by the text of the
            // order number rather than by code, so codes within a group are often not consecutive
            // and one code range can be spread over several groups.
            switch (ordernumbervalue[1])
            {
                // Codes 10015 to 10019 run consecutively under one prefix, "6SL3130-7TE". Only the
                // two size digits and the digit after the second dash change; for example, "10017"
                // gives "...25-5AXX".
                case "10015":
                    OrderNumberlist[1] = "6SL3130-7TE21-6AXX";
                    break;

                case "10016":
                    OrderNumberlist[1] = "6SL3130-7TE23-6AXX";
                    break;

                case "10017":
                    OrderNumberlist[1] = "6SL3130-7TE25-5AXX";
                    break;

                case "10018":
                    OrderNumberlist[1] = "6SL3130-7TE28-0AXX";
                    break;

                case "10019":
                    OrderNumberlist[1] = "6SL3130-7TE31-2AXX";
                    break;

                // Codes 16001 to 16011 form a consecutive run under the prefix "6SL3330-7TE", all
                // ending in "AAX" rather than the "AXX" used just above. Tracing "16005" gives
                // "6SL3330-7TE35-0AAX".
                case "16001":
                    OrderNumberlist[1] = "6SL3330-7TE32-1AAX";
                    break;

                case "16002":
                    OrderNumberlist[1] = "6SL3330-7TE32-6AAX";
                    break;

                case "16003":
                    OrderNumberlist[1] = "6SL3330-7TE33-1AAX";
                    break;

                case "16004":
                    OrderNumberlist[1] = "6SL3330-7TE33-8AAX";
                    break;

                case "16005":
                    OrderNumberlist[1] = "6SL3330-7TE35-0AAX";
                    break;

                case "16006":
                    OrderNumberlist[1] = "6SL3330-7TE36-1AAX";
                    break;

                case "16007":
                    OrderNumberlist[1] = "6SL3330-7TE37-5AAX";
                    break;

                case "16008":
                    OrderNumberlist[1] = "6SL3330-7TE38-4AAX";
                    break;

                case "16009":
                    OrderNumberlist[1] = "6SL3330-7TE41-0AAX";
                    break;

                case "16010":
                    OrderNumberlist[1] = "6SL3330-7TE41-2AAX";
                    break;

                case "16011":
                    OrderNumberlist[1] = "6SL3330-7TE41-4AAX";
                    break;

                // Codes 16213, 16217, 16220, 16221, 16224 and 16225 are not consecutive, and the
                // numbers in between, such as 16214, are not listed and give "-". All six share
                // the prefix "6SL3330-7TG".
                case "16213":
                    OrderNumberlist[1] = "6SL3330-7TG31-4AAX";
                    break;

                case "16217":
                    OrderNumberlist[1] = "6SL3330-7TG33-1AAX";
                    break;

                case "16220":
                    OrderNumberlist[1] = "6SL3330-7TG35-8AAX";
                    break;

                case "16221":
                    OrderNumberlist[1] = "6SL3330-7TG37-4AAX";
                    break;

                case "16224":
                    OrderNumberlist[1] = "6SL3330-7TG41-0AAX";
                    break;

                case "16225":
                    OrderNumberlist[1] = "6SL3330-7TG41-3AAX";
                    break;

                // This group returns to a lower code range, 16020 upward, than the one before it,
                // under the prefix "6SL3330-7TH". Because the order of case labels does not
                // matter, it can sit after the 162xx entries without changing any result.
                case "16020":
                    OrderNumberlist[1] = "6SL3330-7TH35-8AAX";
                    break;

                case "16021":
                    OrderNumberlist[1] = "6SL3330-7TH37-4AAX";
                    break;

                case "16024":
                    OrderNumberlist[1] = "6SL3330-7TH41-0AAX";
                    break;

                case "16025":
                    OrderNumberlist[1] = "6SL3330-7TH41-3AAX";
                    break;

                // Codes 17301 to 17309 run without gaps and map to "6SL3331-7TE" numbers. The
                // code's last digit rises in step with the size digits: "17301" gives "...35-6AAX"
                // and "17309" gives "...41-4AAX".
                case "17301":
                    OrderNumberlist[1] = "6SL3331-7TE35-6AAX";
                    break;

                case "17302":
                    OrderNumberlist[1] = "6SL3331-7TE36-4AAX";
                    break;

                case "17303":
                    OrderNumberlist[1] = "6SL3331-7TE37-5AAX";
                    break;

                case "17304":
                    OrderNumberlist[1] = "6SL3331-7TE38-4AAX";
                    break;

                case "17305":
                    OrderNumberlist[1] = "6SL3331-7TE38-8AAX";
                    break;

                case "17306":
                    OrderNumberlist[1] = "6SL3331-7TE41-0AAX";
                    break;

                case "17307":
                    OrderNumberlist[1] = "6SL3331-7TE41-2AAX";
                    break;

                case "17308":
                    OrderNumberlist[1] = "6SL3331-7TE41-3AAX";
                    break;

                case "17309":
                    OrderNumberlist[1] = "6SL3331-7TE41-4AAX";
                    break;

                // The "6SL3120-1TE" group mixes two code ranges. Codes 10001 to 10010 end in
                // "AXX", while 10041, 10042, 10044 and 10045 are interleaved with endings such as
                // "ACX" and "ADX". Labels are placed by order number, so "10041" sits between
                // "10004" and "10044"; this placement has no effect on lookup.
                case "10001":
                    OrderNumberlist[1] = "6SL3120-1TE13-0AXX";
                    break;

                case "10002":
                    OrderNumberlist[1] = "6SL3120-1TE15-0AXX";
                    break;

                case "10003":
                    OrderNumberlist[1] = "6SL3120-1TE21-0AXX";
                    break;

                case "10004":
                    OrderNumberlist[1] = "6SL3120-1TE21-8AXX";
                    break;

                case "10041":
                    OrderNumberlist[1] = "6SL3120-1TE21-8ACX";
                    break;

                case "10044":
                    OrderNumberlist[1] = "6SL3120-1TE22-4ACX";
                    break;

                case "10045":
                    OrderNumberlist[1] = "6SL3120-1TE22-4ADX";
                    break;

                // "10005" resumes the 1000x run after the interleaved 1004x entries, and the run
                // continues from here to 10010 with no missing codes.
                case "10005":
                    OrderNumberlist[1] = "6SL3120-1TE23-0AXX";
                    break;

                case "10042":
                    OrderNumberlist[1] = "6SL3120-1TE23-0ADX";
                    break;

                case "10006":
                    OrderNumberlist[1] = "6SL3120-1TE24-5AXX";
                    break;

                case "10007":
                    OrderNumberlist[1] = "6SL3120-1TE26-0AXX";
                    break;

                case "10008":
                    OrderNumberlist[1] = "6SL3120-1TE28-5AXX";
                    break;

                case "10009":
                    OrderNumberlist[1] = "6SL3120-1TE31-3AXX";
                    break;

                case "10010":
                    OrderNumberlist[1] = "6SL3120-1TE32-0AXX";
                    break;

                // Codes 10011 to 10014, plus 10043, give "6SL3120-2TE" numbers. A code is never
                // split into fields: each whole string is one key. So "10001" and "10011", whose
                // order numbers differ in a single digit, are unrelated labels.
                case "10011":
                    OrderNumberlist[1] = "6SL3120-2TE13-0AXX";
                    break;

                case "10012":
                    OrderNumberlist[1] = "6SL3120-2TE15-0AXX";
                    break;

                case "10013":
                    OrderNumberlist[1] = "6SL3120-2TE21-0AXX";
                    break;

                case "10014":
                    OrderNumberlist[1] = "6SL3120-2TE21-8AXX";
                    break;

                case "10043":
                    OrderNumberlist[1] = "6SL3120-2TE21-8ADX";
                    break;

                // From here the "6SL3210-1PB" and "-1PC" entries come in pairs that differ only in
                // the letter before "LX". Code 5404 gives "...13-0ALX" and 5414 gives
                // "...13-0ULX". Within 5404 to 5412 and 5414 to 5422, the partner code is always
                // exactly 10 higher, so 5408 pairs with 5418. Code 5413, between the two runs, is
                // not listed and gives "-".
                case "5404":
                    OrderNumberlist[1] = "6SL3210-1PB13-0ALX";
                    break;

                case "5414":
                    OrderNumberlist[1] = "6SL3210-1PB13-0ULX";
                    break;

                case "5405":
                    OrderNumberlist[1] = "6SL3210-1PB13-8ALX";
                    break;

                case "5415":
                    OrderNumberlist[1] = "6SL3210-1PB13-8ULX";
                    break;

                case "5406":
                    OrderNumberlist[1] = "6SL3210-1PB15-5ALX";
                    break;

                case "5416":
                    OrderNumberlist[1] = "6SL3210-1PB15-5ULX";
                    break;

                case "5407":
                    OrderNumberlist[1] = "6SL3210-1PB17-4ALX";
                    break;

                case "5417":
                    OrderNumberlist[1] = "6SL3210-1PB17-4ULX";
                    break;

                case "5408":
                    OrderNumberlist[1] = "6SL3210-1PB21-0ALX";
                    break;

                case "5418":
                    OrderNumberlist[1] = "6SL3210-1PB21-0ULX";
                    break;

                case "5409":
                    OrderNumberlist[1] = "6SL3210-1PB21-4ALX";
                    break;

                case "5419":
                    OrderNumberlist[1] = "6SL3210-1PB21-4ULX";
                    break;

                case "5410":
                    OrderNumberlist[1] = "6SL3210-1PB21-8ALX";
                    break;

                case "5420":
                    OrderNumberlist[1] = "6SL3210-1PB21-8ULX";
                    break;

                // The pairs 5411/5421 and 5412/5422 keep the same 10-step pairing but switch the
                // prefix from "1PB" to "1PC". The change of prefix cannot be derived from the code
                // and is known only from the table.
                case "5411":
                    OrderNumberlist[1] = "6SL3210-1PC22-2ALX";
                    break;

                case "5421":
                    OrderNumberlist[1] = "6SL3210-1PC22-2ULX";
                    break;

                case "5412":
                    OrderNumberlist[1] = "6SL3210-1PC22-8ALX";
                    break;

                case "5422":
                    OrderNumberlist[1] = "6SL3210-1PC22-8ULX";
                    break;

                // Codes 6001 to 6008 give only the "ULX" form of further "1PC" numbers. No code in
                // this switch returns an "ALX" form for these sizes.
                case "6001":
                    OrderNumberlist[1] = "6SL3210-1PC24-2ULX";
                    break;

                case "6002":
                    OrderNumberlist[1] = "6SL3210-1PC25-4ULX";
                    break;

                case "6003":
                    OrderNumberlist[1] = "6SL3210-1PC26-8ULX";
                    break;

                case "6004":
                    OrderNumberlist[1] = "6SL3210-1PC28-0ULX";
                    break;

                case "6005":
                    OrderNumberlist[1] = "6SL3210-1PC31-1ULX";
                    break;

                case "6006":
                    OrderNumberlist[1] = "6SL3210-1PC31-3ULX";
                    break;

                case "6007":
                    OrderNumberlist[1] = "6SL3210-1PC31-6ULX";
                    break;

                case "6008":
                    OrderNumberlist[1] = "6SL3210-1PC31-8ULX";
                    break;

                // The first "1PE" pairs use codes 15 apart: 5331 gives "...11-8ALX" and 5346 gives
                // "...11-8ULX". This spacing holds from 5331/5346 through 5336/5351, and again for
                // 5339/5354 to 5341/5356. It does not hold for every pair, so each pair has to be
                // read from its own labels.
                case "5331":
                    OrderNumberlist[1] = "6SL3210-1PE11-8ALX";
                    break;

                case "5346":
                    OrderNumberlist[1] = "6SL3210-1PE11-8ULX";
                    break;

                case "5332":
                    OrderNumberlist[1] = "6SL3210-1PE12-3ALX";
                    break;

                case "5347":
                    OrderNumberlist[1] = "6SL3210-1PE12-3ULX";
                    break;

                case "5333":
                    OrderNumberlist[1] = "6SL3210-1PE13-2ALX";
                    break;

                case "5348":
                    OrderNumberlist[1] = "6SL3210-1PE13-2ULX";
                    break;

                case "5334":
                    OrderNumberlist[1] = "6SL3210-1PE14-3ALX";
                    break;

                case "5349":
                    OrderNumberlist[1] = "6SL3210-1PE14-3ULX";
                    break;

                case "5335":
                    OrderNumberlist[1] = "6SL3210-1PE16-1ALX";
                    break;

                case "5350":
                    OrderNumberlist[1] = "6SL3210-1PE16-1ULX";
                    break;

                case "5336":
                    OrderNumberlist[1] = "6SL3210-1PE18-0ALX";
                    break;

                case "5351":
                    OrderNumberlist[1] = "6SL3210-1PE18-0ULX";
                    break;

                // The "21-1" and "21-4" pairs break the 15-step pattern: 5337 pairs with 5365, and
                // 5338 with 5381. Codes 5352 and 5353, which the pattern would give, are not
                // listed and return "-".
                case "5337":
                    OrderNumberlist[1] = "6SL3210-1PE21-1ALX";
                    break;

                case "5365":
                    OrderNumberlist[1] = "6SL3210-1PE21-1ULX";
                    break;

                case "5338":
                    OrderNumberlist[1] = "6SL3210-1PE21-4ALX";
                    break;

                case "5381":
                    OrderNumberlist[1] = "6SL3210-1PE21-4ULX";
                    break;

                case "5339":
                    OrderNumberlist[1] = "6SL3210-1PE21-8ALX";
                    break;

                case "5354":
                    OrderNumberlist[1] = "6SL3210-1PE21-8ULX";
                    break;

                case "5340":
                    OrderNumberlist[1] = "6SL3210-1PE22-7ALX";
                    break;

                case "5355":
                    OrderNumberlist[1] = "6SL3210-1PE22-7ULX";
                    break;

                case "5341":
                    OrderNumberlist[1] = "6SL3210-1PE23-3ALX";
                    break;

                case "5356":
                    OrderNumberlist[1] = "6SL3210-1PE23-3ULX";
                    break;

                // For the "1PE" numbers from "23-8" upward, the "ALX" code is 20 above its
                // partner: 6050 gives "...23-8ALX" and 6030 gives "...23-8ULX". This spacing holds
                // for every pair from 6050/6030 to 6062/6042.
                case "6050":
                    OrderNumberlist[1] = "6SL3210-1PE23-8ALX";
                    break;

                case "6030":
                    OrderNumberlist[1] = "6SL3210-1PE23-8ULX";
                    break;

                case "6051":
                    OrderNumberlist[1] = "6SL3210-1PE24-5ALX";
                    break;

                case "6031":
                    OrderNumberlist[1] = "6SL3210-1PE24-5ULX";
                    break;

                case "6052":
                    OrderNumberlist[1] = "6SL3210-1PE26-0ALX";
                    break;

                case "6032":
                    OrderNumberlist[1] = "6SL3210-1PE26-0ULX";
                    break;

                case "6053":
                    OrderNumberlist[1] = "6SL3210-1PE27-5ALX";
                    break;

                case "6033":
                    OrderNumberlist[1] = "6SL3210-1PE27-5ULX";
                    break;

                case "6054":
                    OrderNumberlist[1] = "6SL3210-1PE28-8ALX";
                    break;

                case "6034":
                    OrderNumberlist[1] = "6SL3210-1PE28-8ULX";
                    break;

                case "6055":
                    OrderNumberlist[1] = "6SL3210-1PE31-1ALX";
                    break;

                case "6035":
                    OrderNumberlist[1] = "6SL3210-1PE31-1ULX";
                    break;

                case "6056":
                    OrderNumberlist[1] = "6SL3210-1PE31-5ALX";
                    break;

                case "6036":
                    OrderNumberlist[1] = "6SL3210-1PE31-5ULX";
                    break;

                case "6057":
                    OrderNumberlist[1] = "6SL3210-1PE31-8ALX";
                    break;

                case "6037":
                    OrderNumberlist[1] = "6SL3210-1PE31-8ULX";
                    break;

                case "6058":
                    OrderNumberlist[1] = "6SL3210-1PE32-1ALX";
                    break;

                case "6038":
                    OrderNumberlist[1] = "6SL3210-1PE32-1ULX";
                    break;

                case "6059":
                    OrderNumberlist[1] = "6SL3210-1PE32-5ALX";
                    break;

                case "6039":
                    OrderNumberlist[1] = "6SL3210-1PE32-5ULX";
                    break;

                case "6060":
                    OrderNumberlist[1] = "6SL3210-1PE33-0ALX";
                    break;

                // From 6040 to 6042 the lower code's ending becomes "CLX" instead of "ULX", while
                // the 20-step pairing with 6060 to 6062 is unchanged. For example, 6061 gives
                // "...33-7ALX" and 6041 gives "...33-7CLX".
                case "6040":
                    OrderNumberlist[1] = "6SL3210-1PE33-0CLX";
                    break;

                case "6061":
                    OrderNumberlist[1] = "6SL3210-1PE33-7ALX";
                    break;

                case "6041":
                    OrderNumberlist[1] = "6SL3210-1PE33-7CLX";
                    break;

                case "6062":
                    OrderNumberlist[1] = "6SL3210-1PE34-8ALX";
                    break;

                case "6042":
                    OrderNumberlist[1] = "6SL3210-1PE34-8CLX";
                    break;

                // The first "1PH" pairs are 4 apart, with the higher code giving "ALX": 6117 gives
                // "...15-0ALX" and 6113 gives "...15-0ULX", and the run goes up to 6120 and 6116.
                // The step differs from the "1PE" pairs, so no spacing rule carries over between
                // groups.
                case "6117":
                    OrderNumberlist[1] = "6SL3210-1PH15-0ALX";
                    break;

                case "6113":
                    OrderNumberlist[1] = "6SL3210-1PH15-0ULX";
                    break;

                case "6118":
                    OrderNumberlist[1] = "6SL3210-1PH16-3ALX";
                    break;

                case "6114":
                    OrderNumberlist[1] = "6SL3210-1PH16-3ULX";
                    break;

                case "6119":
                    OrderNumberlist[1] = "6SL3210-1PH18-3ALX";
                    break;

                case "6115":
                    OrderNumberlist[1] = "6SL3210-1PH18-3ULX";
                    break;

                case "6120":
                    OrderNumberlist[1] = "6SL3210-1PH21-1ALX";
                    break;

                case "6116":
                    OrderNumberlist[1] = "6SL3210-1PH21-1ULX";
                    break;

                // From "21-4" upward the "1PH" pairs return to a 20-step spacing: 6101 gives
                // "...21-4ALX" and 6081 gives "...21-4ULX", continuing to 6112 and 6092. The codes
                // 6081 to 6095 run on without a gap across this block and the next one.
                case "6101":
                    OrderNumberlist[1] = "6SL3210-1PH21-4ALX";
                    break;

                case "6081":
                    OrderNumberlist[1] = "6SL3210-1PH21-4ULX";
                    break;

                case "6102":
                    OrderNumberlist[1] = "6SL3210-1PH22-0ALX";
                    break;

                case "6082":
                    OrderNumberlist[1] = "6SL3210-1PH22-0ULX";
                    break;

                case "6103":
                    OrderNumberlist[1] = "6SL3210-1PH22-3ALX";
                    break;

                case "6083":
                    OrderNumberlist[1] = "6SL3210-1PH22-3ULX";
                    break;

                case "6104":
                    OrderNumberlist[1] = "6SL3210-1PH22-7ALX";
                    break;

                case "6084":
                    OrderNumberlist[1] = "6SL3210-1PH22-7ULX";
                    break;

                case "6105":
                    OrderNumberlist[1] = "6SL3210-1PH23-5ALX";
                    break;

                case "6085":
                    OrderNumberlist[1] = "6SL3210-1PH23-5ULX";
                    break;

                case "6106":
                    OrderNumberlist[1] = "6SL3210-1PH24-2ALX";
                    break;

                case "6086":
                    OrderNumberlist[1] = "6SL3210-1PH24-2ULX";
                    break;

                case "6107":
                    OrderNumberlist[1] = "6SL3210-1PH25-2ALX";
                    break;

                case "6087":
                    OrderNumberlist[1] = "6SL3210-1PH25-2ULX";
                    break;

                case "6108":
                    OrderNumberlist[1] = "6SL3210-1PH26-2ALX";
                    break;

                case "6088":
                    OrderNumberlist[1] = "6SL3210-1PH26-2ULX";
                    break;

                case "6109":
                    OrderNumberlist[1] = "6SL3210-1PH28-0ALX";
                    break;

                case "6089":
                    OrderNumberlist[1] = "6SL3210-1PH28-0ULX";
                    break;

                case "6110":
                    OrderNumberlist[1] = "6SL3210-1PH31-0ALX";
                    break;

                case "6090":
                    OrderNumberlist[1] = "6SL3210-1PH31-0ULX";
                    break;

                case "6111":
                    OrderNumberlist[1] = "6SL3210-1PH31-2ALX";
                    break;

                case "6091":
                    OrderNumberlist[1] = "6SL3210-1PH31-2ULX";
                    break;

                case "6112":
                    OrderNumberlist[1] = "6SL3210-1PH31-4ALX";
                    break;

                case "6092":
                    OrderNumberlist[1] = "6SL3210-1PH31-4ULX";
                    break;

                // Codes 6093 to 6095 continue the 608x–609x run with a "CLX" ending and have no
                // "ALX" partner. The next codes up, 6113 to 6116, belong to the 4-step pairs
                // listed above instead.
                case "6093":
                    OrderNumberlist[1] = "6SL3210-1PH31-7CLX";
                    break;

                case "6094":
                    OrderNumberlist[1] = "6SL3210-1PH32-1CLX";
                    break;

                case "6095":
                    OrderNumberlist[1] = "6SL3210-1PH32-5CLX";
                    break;

                // The "1SB" and "1SE" numbers end in "AXX" or "UXX". For "1SB", codes 5241, 5242
                // and 5243 give the "A" forms and 5238, 5239 and 5240 give the "U" forms of the
                // same sizes, so each partner is 3 lower. For example, 5242 gives "...12-3AXX" and
                // 5239 gives "...12-3UXX".
                case "5241":
                    OrderNumberlist[1] = "6SL3210-1SB11-0AXX";
                    break;

                case "5238":
                    OrderNumberlist[1] = "6SL3210-1SB11-0UXX";
                    break;

                case "5242":
                    OrderNumberlist[1] = "6SL3210-1SB12-3AXX";
                    break;

                case "5239":
                    OrderNumberlist[1] = "6SL3210-1SB12-3UXX";
                    break;

                case "5243":
                    OrderNumberlist[1] = "6SL3210-1SB14-0AXX";
                    break;

                case "5240":
                    OrderNumberlist[1] = "6SL3210-1SB14-0UXX";
                    break;

                // The 3-step pairing does not hold for the first "1SE" sizes. Here the "A" code is
                // 5 above its partner for 5205 to 5209 and 5200 to 5204; for example, 5207 gives
                // "...12-2AXX" and 5202 gives "...12-2UXX".
                case "5205":
                    OrderNumberlist[1] = "6SL3210-1SE11-3AXX";
                    break;

                case "5200":
                    OrderNumberlist[1] = "6SL3210-1SE11-3UXX";
                    break;

                case "5206":
                    OrderNumberlist[1] = "6SL3210-1SE11-7AXX";
                    break;

                case "5201":
                    OrderNumberlist[1] = "6SL3210-1SE11-7UXX";
                    break;

                case "5207":
                    OrderNumberlist[1] = "6SL3210-1SE12-2AXX";
                    break;

                case "5202":
                    OrderNumberlist[1] = "6SL3210-1SE12-2UXX";
                    break;

                case "5208":
                    OrderNumberlist[1] = "6SL3210-1SE13-1AXX";
                    break;

                case "5203":
                    OrderNumberlist[1] = "6SL3210-1SE13-1UXX";
                    break;

                case "5209":
                    OrderNumberlist[1] = "6SL3210-1SE14-1AXX";
                    break;

                case "5204":
                    OrderNumberlist[1] = "6SL3210-1SE14-1UXX";
                    break;

                // From "16-0" upward the codes come in blocks of three "U" codes followed by three
                // "A" codes, so the step is 3 again. The pairs run 5213/5210, 5214/5211 and
                // 5215/5212, then 5219/5216 to 5221/5218, and 5225/5222 to 5227/5224.
                case "5213":
                    OrderNumberlist[1] = "6SL3210-1SE16-0AXX";
                    break;

                case "5210":
                    OrderNumberlist[1] = "6SL3210-1SE16-0UXX";
                    break;

                case "5214":
                    OrderNumberlist[1] = "6SL3210-1SE17-7AXX";
                    break;

                case "5211":
                    OrderNumberlist[1] = "6SL3210-1SE17-7UXX";
                    break;

                case "5215":
                    OrderNumberlist[1] = "6SL3210-1SE21-0AXX";
                    break;

                case "5212":
                    OrderNumberlist[1] = "6SL3210-1SE21-0UXX";
                    break;

                case "5219":
                    OrderNumberlist[1] = "6SL3210-1SE21-8AXX";
                    break;

                case "5216":
                    OrderNumberlist[1] = "6SL3210-1SE21-8UXX";
                    break;

                case "5220":
                    OrderNumberlist[1] = "6SL3210-1SE22-5AXX";
                    break;

                case "5217":
                    OrderNumberlist[1] = "6SL3210-1SE22-5UXX";
                    break;

                case "5221":
                    OrderNumberlist[1] = "6SL3210-1SE23-2AXX";
                    break;

                case "5218":
                    OrderNumberlist[1] = "6SL3210-1SE23-2UXX";
                    break;

                case "5225":
                    OrderNumberlist[1] = "6SL3210-1SE23-8AXX";
                    break;

                case "5222":
                    OrderNumberlist[1] = "6SL3210-1SE23-8UXX";
                    break;

                case "5226":
                    OrderNumberlist[1] = "6SL3210-1SE24-5AXX";
                    break;

                case "5223":
                    OrderNumberlist[1] = "6SL3210-1SE24-5UXX";
                    break;

                case "5227":
                    OrderNumberlist[1] = "6SL3210-1SE26-0AXX";
                    break;

                case "5224":
                    OrderNumberlist[1] = "6SL3210-1SE26-0UXX";
                    break;

                // Only the "27-5" and "31-0" pairs break the 3-step spacing: 5230 pairs with 5228
                // and 5231 with 5229, 2 apart. The last three pairs, 5235/5232 to 5237/5234,
                // return to a step of 3.
                case "5230":
                    OrderNumberlist[1] = "6SL3210-1SE27-5AXX";
                    break;

                case "5228":
                    OrderNumberlist[1] = "6SL3210-1SE27-5UXX";
                    break;

                case "5231":
                    OrderNumberlist[1] = "6SL3210-1SE31-0AXX";
                    break;

                case "5229":
                    OrderNumberlist[1] = "6SL3210-1SE31-0UXX";
                    break;

                case "5235":
                    OrderNumberlist[1] = "6SL3210-1SE31-1AXX";
                    break;

                case "5232":
                    OrderNumberlist[1] = "6SL3210-1SE31-1UXX";
                    break;

                case "5236":
                    OrderNumberlist[1] = "6SL3210-1SE31-5AXX";
                    break;

                case "5233":
                    OrderNumberlist[1] = "6SL3210-1SE31-5UXX";
                    break;

                case "5237":
                    OrderNumberlist[1] = "6SL3210-1SE31-8AXX";
                    break;

                case "5234":
                    OrderNumberlist[1] = "6SL3210-1SE31-8UXX";
                    break;

                // Codes 14001 to 14006 give "6SL3310-1TE" numbers, and 14016, 14018 and 14020 give
                // "-1TG" numbers. Codes 14007 to 14015, and the odd codes 14017 and 14019, are not
                // listed and return "-".
                case "14001":
                    OrderNumberlist[1] = "6SL3310-1TE32-1AAX";
                    break;

                case "14002":
                    OrderNumberlist[1] = "6SL3310-1TE32-6AAX";
                    break;

                case "14003":
                    OrderNumberlist[1] = "6SL3310-1TE33-1AAX";
                    break;

                case "14004":
                    OrderNumberlist[1] = "6SL3310-1TE33-8AAX";
                    break;

                case "14005":
                    OrderNumberlist[1] = "6SL3310-1TE35-0AAX";
                    break;

                case "14006":
                    OrderNumberlist[1] = "6SL3310-1TE37-5AAX";
                    break;

                case "14016":
                    OrderNumberlist[1] = "6SL3310-1TG32-6AAX";
                    break;

                case "14018":
                    OrderNumberlist[1] = "6SL3310-1TG34-1AAX";
                    break;

                case "14020":
                    OrderNumberlist[1] = "6SL3310-1TG35-8AAX";
                    break;

                // Codes 14501 to 14511 run consecutively under "6SL3320-1TE", ending in "AXX".
                // Code 14530 returns the same size as 14511 but ends in "ASX", so two different
                // codes can give order numbers that differ in only one letter.
                case "14501":
                    OrderNumberlist[1] = "6SL3320-1TE32-1AXX";
                    break;

                case "14502":
                    OrderNumberlist[1] = "6SL3320-1TE32-6AXX";
                    break;

                case "14503":
                    OrderNumberlist[1] = "6SL3320-1TE33-1AXX";
                    break;

                case "14504":
                    OrderNumberlist[1] = "6SL3320-1TE33-8AXX";
                    break;

                case "14505":
                    OrderNumberlist[1] = "6SL3320-1TE35-0AXX";
                    break;

                case "14506":
                    OrderNumberlist[1] = "6SL3320-1TE36-1AXX";
                    break;

                case "14507":
                    OrderNumberlist[1] = "6SL3320-1TE37-5AXX";
                    break;

                case "14508":
                    OrderNumberlist[1] = "6SL3320-1TE38-4AXX";
                    break;

                case "14509":
                    OrderNumberlist[1] = "6SL3320-1TE41-0AXX";
                    break;

                case "14510":
                    OrderNumberlist[1] = "6SL3320-1TE41-2AXX";
                    break;

                case "14511":
                    OrderNumberlist[1] = "6SL3320-1TE41-4AXX";
                    break;

                case "14530":
                    OrderNumberlist[1] = "6SL3320-1TE41-4ASX";
                    break;

                // Codes 14712 to 14728 run without gaps under "6SL3320-1TG". The code's last two
                // digits rise with the size digits: 14712 gives "...28-5AXX" and 14728 gives
                // "...41-5AXX".
                case "14712":
                    OrderNumberlist[1] = "6SL3320-1TG28-5AXX";
                    break;

                case "14713":
                    OrderNumberlist[1] = "6SL3320-1TG31-0AXX";
                    break;

                case "14714":
                    OrderNumberlist[1] = "6SL3320-1TG31-2AXX";
                    break;

                case "14715":
                    OrderNumberlist[1] = "6SL3320-1TG31-5AXX";
                    break;

                case "14716":
                    OrderNumberlist[1] = "6SL3320-1TG31-8AXX";
                    break;

                case "14717":
                    OrderNumberlist[1] = "6SL3320-1TG32-2AXX";
                    break;

                case "14718":
                    OrderNumberlist[1] = "6SL3320-1TG32-6AXX";
                    break;

                case "14719":
                    OrderNumberlist[1] = "6SL3320-1TG33-3AXX";
                    break;

                case "14720":
                    OrderNumberlist[1] = "6SL3320-1TG34-1AXX";
                    break;

                case "14721":
                    OrderNumberlist[1] = "6SL3320-1TG34-7AXX";
                    break;

                case "14722":
                    OrderNumberlist[1] = "6SL3320-1TG35-8AXX";
                    break;

                case "14723":
                    OrderNumberlist[1] = "6SL3320-1TG37-4AXX";
                    break;

                case "14724":
                    OrderNumberlist[1] = "6SL3320-1TG38-1AXX";
                    break;

                case "14725":
                    OrderNumberlist[1] = "6SL3320-1TG38-8AXX";
                    break;

                case "14726":
                    OrderNumberlist[1] = "6SL3320-1TG41-0AXX";
                    break;

                case "14727":
                    OrderNumberlist[1] = "6SL3320-1TG41-3AXX";
                    break;

                case "14728":
                    OrderNumberlist[1] = "6SL3320-1TG41-5AXX";
                    break;

                // The "-1TH" group continues the 145xx range right after 14511, from 14512 to
                // 14527, and lists the same sizes as the "-1TG" entries 14712 to 14727. Codes
                // 14512 and 14712, 200 apart, both end in "28-5AXX". The "-1TG" entry 14728 has no
                // "-1TH" counterpart, since 14528 is not listed.
                case "14512":
                    OrderNumberlist[1] = "6SL3320-1TH28-5AXX";
                    break;

                case "14513":
                    OrderNumberlist[1] = "6SL3320-1TH31-0AXX";
                    break;

                case "14514":
                    OrderNumberlist[1] = "6SL3320-1TH31-2AXX";
                    break;

                case "14515":
                    OrderNumberlist[1] = "6SL3320-1TH31-5AXX";
                    break;

                case "14516":
                    OrderNumberlist[1] = "6SL3320-1TH31-8AXX";
                    break;

                case "14517":
                    OrderNumberlist[1] = "6SL3320-1TH32-2AXX";
                    break;

                case "14518":
                    OrderNumberlist[1] = "6SL3320-1TH32-6AXX";
                    break;

                case "14519":
                    OrderNumberlist[1] = "6SL3320-1TH33-3AXX";
                    break;

                case "14520":
                    OrderNumberlist[1] = "6SL3320-1TH34-1AXX";
                    break;

                case "14521":
                    OrderNumberlist[1] = "6SL3320-1TH34-7AXX";
                    break;

                case "14522":
                    OrderNumberlist[1] = "6SL3320-1TH35-8AXX";
                    break;

                case "14523":
                    OrderNumberlist[1] = "6SL3320-1TH37-4AXX";
                    break;

                case "14524":
                    OrderNumberlist[1] = "6SL3320-1TH38-1AXX";
                    break;

                case "14525":
                    OrderNumberlist[1] = "6SL3320-1TH38-8AXX";
                    break;

                case "14526":
                    OrderNumberlist[1] = "6SL3320-1TH41-0AXX";
                    break;

                case "14527":
                    OrderNumberlist[1] = "6SL3320-1TH41-3AXX";
                    break;

                // Codes 17201 to 17209 run without gaps under "6SL3321-1TE"; these are the only
                // entries in this switch with that prefix.
                case "17201":
                    OrderNumberlist[1] = "6SL3321-1TE36-6AXX";
                    break;

                case "17202":
                    OrderNumberlist[1] = "6SL3321-1TE37-4AXX";
                    break;

                case "17203":
                    OrderNumberlist[1] = "6SL3321-1TE38-1AXX";
                    break;

                case "17204":
                    OrderNumberlist[1] = "6SL3321-1TE38-8AXX";
                    break;

                case "17205":
                    OrderNumberlist[1] = "6SL3321-1TE41-0AXX";
                    break;

                case "17206":
                    OrderNumberlist[1] = "6SL3321-1TE41-1AXX";
                    break;

                case "17207":
                    OrderNumberlist[1] = "6SL3321-1TE41-2AXX";
                    break;

                case "17208":
                    OrderNumberlist[1] = "6SL3321-1TE41-3AXX";
                    break;

                case "17209":
                    OrderNumberlist[1] = "6SL3321-1TE41-5AXX";
                    break;

                // The "6SL3420" entries use two short runs: 10301 to 10304 for "-1TE" and 10310 to
                // 10312 for "-2TE". Codes 10305 to 10309 are not listed. Codes 10301 and 10001 end
                // in the same "13-0AXX" but carry different prefixes.
                case "10301":
                    OrderNumberlist[1] = "6SL3420-1TE13-0AXX";
                    break;

                case "10302":
                    OrderNumberlist[1] = "6SL3420-1TE15-0AXX";
                    break;

                case "10303":
                    OrderNumberlist[1] = "6SL3420-1TE21-0AXX";
                    break;

                case "10304":
                    OrderNumberlist[1] = "6SL3420-1TE21-8AXX";
                    break;

                case "10310":
                    OrderNumberlist[1] = "6SL3420-2TE11-7AXX";
                    break;

                case "10311":
                    OrderNumberlist[1] = "6SL3420-2TE13-0AXX";
                    break;

                case "10312":
                    OrderNumberlist[1] = "6SL3420-2TE15-0AXX";
                    break;

                // Codes 10035, 10036 and 10038 map to "6SL3130-1TE" numbers. Code 10037 is not
                // listed and gives "-".
                case "10035":
                    OrderNumberlist[1] = "6SL3130-1TE22-0AXX";
                    break;

                case "10036":
                    OrderNumberlist[1] = "6SL3130-1TE24-0AXX";
                    break;

                case "10038":
                    OrderNumberlist[1] = "6SL3130-1TE31-0AXX";
                    break;

                // The "6SL3330-1T" block uses four sub-ranges: 18001 to 18005 and 18501 for "1TE",
                // then 18011 to 18015 and 18511 for "1TG". The extra code in each part is 500
                // above the start of its run. In the "1TE" part only 18501 ends in "AAX", while
                // every "1TG" entry does.
                case "18001":
                    OrderNumberlist[1] = "6SL3330-1TE34-2AXX";
                    break;

                case "18002":
                    OrderNumberlist[1] = "6SL3330-1TE35-3AXX";
                    break;

                case "18003":
                    OrderNumberlist[1] = "6SL3330-1TE38-2AXX";
                    break;

                case "18004":
                    OrderNumberlist[1] = "6SL3330-1TE41-2AXX";
                    break;

                case "18005":
                    OrderNumberlist[1] = "6SL3330-1TE41-5AXX";
                    break;

                case "18501":
                    OrderNumberlist[1] = "6SL3330-1TE41-8AAX";
                    break;

                case "18011":
                    OrderNumberlist[1] = "6SL3330-1TG33-0AAX";
                    break;

                case "18012":
                    OrderNumberlist[1] = "6SL3330-1TG34-3AAX";
                    break;

                case "18013":
                    OrderNumberlist[1] = "6SL3330-1TG36-8AAX";
                    break;

                case "18014":
                    OrderNumberlist[1] = "6SL3330-1TG41-1AAX";
                    break;

                case "18015":
                    OrderNumberlist[1] = "6SL3330-1TG41-4AAX";
                    break;

                case "18511":
                    OrderNumberlist[1] = "6SL3330-1TG41-8AAX";
                    break;

                // Codes 10025 to 10027 map to "6SL3130-6TE" numbers with the same sizes as 10015
                // to 10017: "21-6", "23-6" and "25-5". They carry the "6TE" prefix and an "AAX"
                // ending, so codes 10 apart give strings that differ in two places.
                case "10025":
                    OrderNumberlist[1] = "6SL3130-6TE21-6AAX";
                    break;

                case "10026":
                    OrderNumberlist[1] = "6SL3130-6TE23-6AAX";
                    break;

                case "10027":
                    OrderNumberlist[1] = "6SL3130-6TE25-5AAX";
                    break;

                // The "6SL3330-6T" entries use 17003 to 17007 for "6TE", and 17012 plus 17014 to
                // 17017 for "6TG". Codes 17001, 17002, 17008 to 17011 and 17013 are not listed and
                // give "-".
                case "17003":
                    OrderNumberlist[1] = "6SL3330-6TE35-5AAX";
                    break;

                case "17004":
                    OrderNumberlist[1] = "6SL3330-6TE37-3AAX";
                    break;

                case "17005":
                    OrderNumberlist[1] = "6SL3330-6TE41-1AAX";
                    break;

                case "17006":
                    OrderNumberlist[1] = "6SL3330-6TE41-3AAX";
                    break;

                case "17007":
                    OrderNumberlist[1] = "6SL3330-6TE41-7AAX";
                    break;

                case "17012":
                    OrderNumberlist[1] = "6SL3330-6TG32-4AAX";
                    break;

                case "17014":
                    OrderNumberlist[1] = "6SL3330-6TG35-5AAX";
                    break;

                case "17015":
                    OrderNumberlist[1] = "6SL3330-6TG38-8AAX";
                    break;

                case "17016":
                    OrderNumberlist[1] = "6SL3330-6TG41-2AAX";
                    break;

                case "17017":
                    OrderNumberlist[1] = "6SL3330-6TG41-7AAX";
                    break;

                // Code 10325 is the only code for a "6SL3430" number. It shares the "21-6" size
                // with 10015 and 10025.
                case "10325":
                    OrderNumberlist[1] = "6SL3430-6TE21-6AXX";
                    break;

                // The three "6SL5130" codes are listed out of numeric order, with 10031 before
                // 10030. Each still returns its own string because labels are matched exactly:
                // 10030 gives "...22-4ACX" and 10032 gives "...22-4ADX".
                case "10031":
                    OrderNumberlist[1] = "6SL5130-6UE21-6ADX";
                    break;

                case "10030":
                    OrderNumberlist[1] = "6SL5130-6UE22-4ACX";
                    break;

                case "10032":
                    OrderNumberlist[1] = "6SL5130-6UE22-4ADX";
                    break;

                // The "1KE" entries up to "15-8" come in sets of four per size, with codes 40, 15
                // and 50 above the first. For example, 5631 gives "...11-8AF1", 5671 gives
                // "...AF2", 5646 gives "...UF1" and 5681 gives "...UF2". This spacing holds for
                // 5631 to 5635 and their partners.
                case "5631":
                    OrderNumberlist[1] = "6SL3210-1KE11-8AF1";
                    break;

                case "5671":
                    OrderNumberlist[1] = "6SL3210-1KE11-8AF2";
                    break;

                case "5646":
                    OrderNumberlist[1] = "6SL3210-1KE11-8UF1";
                    break;

                case "5681":
                    OrderNumberlist[1] = "6SL3210-1KE11-8UF2";
                    break;

                case "5632":
                    OrderNumberlist[1] = "6SL3210-1KE12-3AF1";
                    break;

                case "5672":
                    OrderNumberlist[1] = "6SL3210-1KE12-3AF2";
                    break;

                case "5647":
                    OrderNumberlist[1] = "6SL3210-1KE12-3UF1";
                    break;

                case "5682":
                    OrderNumberlist[1] = "6SL3210-1KE12-3UF2";
                    break;

                case "5633":
                    OrderNumberlist[1] = "6SL3210-1KE13-2AF1";
                    break;

                case "5673":
                    OrderNumberlist[1] = "6SL3210-1KE13-2AF2";
                    break;

                case "5648":
                    OrderNumberlist[1] = "6SL3210-1KE13-2UF1";
                    break;

                case "5683":
                    OrderNumberlist[1] = "6SL3210-1KE13-2UF2";
                    break;

                case "5634":
                    OrderNumberlist[1] = "6SL3210-1KE14-3AF1";
                    break;

                case "5674":
                    OrderNumberlist[1] = "6SL3210-1KE14-3AF2";
                    break;

                case "5649":
                    OrderNumberlist[1] = "6SL3210-1KE14-3UF1";
                    break;

                case "5684":
                    OrderNumberlist[1] = "6SL3210-1KE14-3UF2";
                    break;

                case "5635":
                    OrderNumberlist[1] = "6SL3210-1KE15-8AF1";
                    break;

                case "5675":
                    OrderNumberlist[1] = "6SL3210-1KE15-8AF2";
                    break;

                case "5650":
                    OrderNumberlist[1] = "6SL3210-1KE15-8UF1";
                    break;

                case "5685":
                    OrderNumberlist[1] = "6SL3210-1KE15-8UF2";
                    break;

                // From "17-5" to "23-8" each size has only the "AF1" and "UF1" forms, with the
                // "UF1" code 15 higher: 5636 gives "...17-5AF1" and 5651 gives "...17-5UF1",
                // through 5642 and 5657. No "AF2" or "UF2" form is returned for these sizes.
                case "5636":
                    OrderNumberlist[1] = "6SL3210-1KE17-5AF1";
                    break;

                case "5651":
                    OrderNumberlist[1] = "6SL3210-1KE17-5UF1";
                    break;

                case "5637":
                    OrderNumberlist[1] = "6SL3210-1KE18-8AF1";
                    break;

                case "5652":
                    OrderNumberlist[1] = "6SL3210-1KE18-8UF1";
                    break;

                case "5638":
                    OrderNumberlist[1] = "6SL3210-1KE21-3AF1";
                    break;

                case "5653":
                    OrderNumberlist[1] = "6SL3210-1KE21-3UF1";
                    break;

                case "5639":
                    OrderNumberlist[1] = "6SL3210-1KE21-7AF1";
                    break;

                case "5654":
                    OrderNumberlist[1] = "6SL3210-1KE21-7UF1";
                    break;

                case "5640":
                    OrderNumberlist[1] = "6SL3210-1KE22-6AF1";
                    break;

                case "5655":
                    OrderNumberlist[1] = "6SL3210-1KE22-6UF1";
                    break;

                case "5641":
                    OrderNumberlist[1] = "6SL3210-1KE23-2AF1";
                    break;

                case "5656":
                    OrderNumberlist[1] = "6SL3210-1KE23-2UF1";
                    break;

                case "5642":
                    OrderNumberlist[1] = "6SL3210-1KE23-8AF1";
                    break;

                case "5657":
                    OrderNumberlist[1] = "6SL3210-1KE23-8UF1";
                    break;

                // For the largest "1KE" sizes the order reverses: the "AF1" code is 14 above the
                // "UF1" code. For example, 5714 gives "...24-4AF1" and 5700 gives "...24-4UF1",
                // and the pattern runs through 5722 and 5708.
                case "5714":
                    OrderNumberlist[1] = "6SL3210-1KE24-4AF1";
                    break;

                case "5700":
                    OrderNumberlist[1] = "6SL3210-1KE24-4UF1";
                    break;

                case "5715":
                    OrderNumberlist[1] = "6SL3210-1KE26-0AF1";
                    break;

                case "5701":
                    OrderNumberlist[1] = "6SL3210-1KE26-0UF1";
                    break;

                case "5716":
                    OrderNumberlist[1] = "6SL3210-1KE27-0AF1";
                    break;

                case "5702":
                    OrderNumberlist[1] = "6SL3210-1KE27-0UF1";
                    break;

                case "5717":
                    OrderNumberlist[1] = "6SL3210-1KE28-4AF1";
                    break;

                case "5703":
                    OrderNumberlist[1] = "6SL3210-1KE28-4UF1";
                    break;

                case "5718":
                    OrderNumberlist[1] = "6SL3210-1KE31-1AF1";
                    break;

                case "5704":
                    OrderNumberlist[1] = "6SL3210-1KE31-1UF1";
                    break;

                case "5719":
                    OrderNumberlist[1] = "6SL3210-1KE31-4AF1";
                    break;

                case "5705":
                    OrderNumberlist[1] = "6SL3210-1KE31-4UF1";
                    break;

                case "5720":
                    OrderNumberlist[1] = "6SL3210-1KE31-7AF1";
                    break;

                case "5706":
                    OrderNumberlist[1] = "6SL3210-1KE31-7UF1";
                    break;

                case "5721":
                    OrderNumberlist[1] = "6SL3210-1KE32-1AF1";
                    break;

                case "5707":
                    OrderNumberlist[1] = "6SL3210-1KE32-1UF1";
                    break;

                case "5722":
                    OrderNumberlist[1] = "6SL3210-1KE32-4AF1";
                    break;

                case "5708":
                    OrderNumberlist[1] = "6SL3210-1KE32-4UF1";
                    break;
                // "5870" is the only entry whose result is not an order number. It returns a fixed
                // Chinese note that lacks the 18-character dashed layout, and that text goes into
                // slot 1 unchanged.
                case "5870":
                    OrderNumberlist[1] = "未知V90系列所有情况";
                    break;
                // Unlisted and null codes give "-", the same marker the first switch uses, so an
                // unknown series and an unknown order number look alike to the caller. An empty
                // string also ends up here, since no label is empty.
                default:
                    OrderNumberlist[1] = "-";
                    break;
            }



            #endregion



            // The array always holds exactly two non-null elements at this point: slot 0 from the
            // first switch and slot 1 from the second. The switches themselves throw nothing; only
            // a null or too-short input array makes the method fail before this return.
            return OrderNumberlist;
        }
    }




}
