/*
 * Turns raw drive readings, passed in as string arrays, into display text. Two methods map
 * identifying codes to a family label and an order number, and three map motor and encoder codes
 * to a four-slot summary of type, model, rating and encoder. None of the five methods reads or
 * writes a field, and each builds a fresh result array, so they can be called in any order.
 * Lookups are exact, case-sensitive string matches at fixed array positions, so a code sent as
 * "86.0" or with padding reaches the fallback branch instead. Each method indexes its input
 * directly, so the caller must supply enough elements for the branch taken.
 */
namespace InverterEdgeV32netcore
{
    public partial class InverterEdgeV32
    {
        public partial class Program
        {
            /// <summary>
            /// Reads up to three input elements and returns a two-element array: slot 0 is a family
            /// label chosen from element 0, and slot 1 is an order number chosen from element 1,
            /// refined by element 2. For example, {"86", "5873", "5403"} goes through the first
            /// switch to "V90CU" and through the second switch's "5873" case to
            /// "6SL3210-5FE11-5UF0". If the input array is null, the first index throws; if it is
            /// too short for the branch taken, IndexOutOfRangeException is thrown.
            /// </summary>
            public static string[] V90OrderNumber(string[] ordernumbervalue)
            {
                // Both switches below end in a default branch, so both slots are filled on every
                // path and neither slot is ever left null.
                string[] ordernumberstring = new string[2];
                // The switch compares the whole string ordinally. If element 0 is null, it matches
                // no case label and reaches the default branch rather than throwing.
                switch (ordernumbervalue[0])
                {
                    // Element 0 affects only slot 0. It is never used to choose the order number,
                    // so a "137" input with a known element 1 still gets an order number from the
                    // table below.
                    case "86":
                        ordernumberstring[0] = "V90CU";
                        break;
                    case "137":
                        ordernumberstring[0] = "V90MM";
                        break;
                    // Any unlisted code, including an empty string, produces "-". Callers can test
                    // for that marker instead of null.
                    default:
                        ordernumberstring[0] = "-";
                        break;
                }
                // Element 2 is read only inside a matched case. An input of length two is
                // therefore enough when element 1 is unknown and falls to the default branch, but
                // a matched case needs at least three elements.
                switch (ordernumbervalue[1])
                {
                    case "5870":
                        // Only the exact text "5403" selects the first branch. Every other value,
                        // including null, "5403 " or a different number, takes the else branch,
                        // because string == compares by value and returns false against null.
                        if (ordernumbervalue[2] == "5403")
                        {
                            ordernumberstring[1] = "6SL3210-5FE10-4UF0";
                        }
                        else
                        {
                            // For every case from "5870" through "5876", the else branch returns
                            // this same order number. A caller therefore cannot recover element 1
                            // from slot 1 when element 2 was not "5403".
                            ordernumberstring[1] = "6SL3210-5FE15-0UA0";
                        }
                        break;
                    case "5871":
                        if (ordernumbervalue[2] == "5403")
                        {
                            ordernumberstring[1] = "6SL3210-5FE10-8UF0";

                        }
                        else
                        {
                            ordernumberstring[1] = "6SL3210-5FE15-0UA0";
                        }
                        break;
                    case "5872":
                        if (ordernumbervalue[2] == "5403")
                        {
                            ordernumberstring[1] = "6SL3210-5FE11-0UF0";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SL3210-5FE15-0UA0";
                        }
                        break;
                    case "5873":
                        if (ordernumbervalue[2] == "5403")
                        {
                            ordernumberstring[1] = "6SL3210-5FE11-5UF0";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SL3210-5FE15-0UA0";
                        }
                        break;
                    case "5874":
                        if (ordernumbervalue[2] == "5403")
                        {
                            ordernumberstring[1] = "6SL3210-5FE12-0UF0";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SL3210-5FE15-0UA0";
                        }
                        break;
                    case "5875":
                        if (ordernumbervalue[2] == "5403")
                        {
                            ordernumberstring[1] = "6SL3210-5FE13-5UF0";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SL3210-5FE15-0UA0";
                        }
                        break;
                    case "5876":
                        if (ordernumbervalue[2] == "5403")
                        {
                            ordernumberstring[1] = "6SL3210-5FE15-0UF0";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SL3210-5FE15-0UA0";
                        }
                        break;
                    // "5877" is the first case in this group whose else branch returns a value of
                    // its own rather than the shared one above. A trace of {"86", "5877", "1"}
                    // ends with "6SL3210-5FE17-0UA0".
                    case "5877":
                        if (ordernumbervalue[2] == "5403")
                        {
                            ordernumberstring[1] = "6SL3210-5FE17-0UF0";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SL3210-5FE17-0UA0";
                        }
                        break;
                    // In cases "5830" through "5836", each of the two branches returns its own
                    // order number, so element 2 decides between a paired F-form and A-form string
                    // for every key.
                    case "5830":
                        if (ordernumbervalue[2] == "5403")
                        {
                            // The trailing "x" is part of the string literal and is returned
                            // exactly as written. No code here replaces it with a digit.
                            ordernumberstring[1] = "6SL3210-5FB10-1UFx";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SL3210-5FB10-1UAx";
                        }
                        break;
                    case "5831":
                        if (ordernumbervalue[2] == "5403")
                        {
                            ordernumberstring[1] = "6SL3210-5FB10-2UFx";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SL3210-5FB10-2UAx";
                        }
                        break;
                    case "5832":
                        if (ordernumbervalue[2] == "5403")
                        {
                            // This pair and the "5834" pair end in "1" rather than "0". The
                            // returned text is exactly the literal, so callers should not build
                            // these strings from a pattern.
                            ordernumberstring[1] = "6SL3210-5FB10-4UF1";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SL3210-5FB10-4UA1";
                        }
                        break;
                    case "5833":
                        if (ordernumbervalue[2] == "5403")
                        {
                            ordernumberstring[1] = "6SL3210-5FB10-8UF0";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SL3210-5FB10-8UA0";
                        }
                        break;
                    case "5834":
                        if (ordernumbervalue[2] == "5403")
                        {
                            ordernumberstring[1] = "6SL3210-5FB11-0UF1";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SL3210-5FB11-0UA1";
                        }
                        break;
                    case "5835":
                        if (ordernumbervalue[2] == "5403")
                        {
                            ordernumberstring[1] = "6SL3210-5FB11-5UF0";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SL3210-5FB11-5UA0";
                        }
                        break;
                    case "5836":
                        if (ordernumbervalue[2] == "5403")
                        {
                            ordernumberstring[1] = "6SL3210-5FB12-0UF0";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SL3210-5FB12-0UA0";
                        }
                        break;
                    // Unlisted codes, and a null element 1, give "-" in slot 1. On this path
                    // element 2 is never touched.
                    default:
                        ordernumberstring[1] = "-";
                        break;
                }
                // A new array is returned on each call. Changing it does not affect later calls.
                return ordernumberstring;
            }
            /// <summary>
            /// Returns a two-element array in the same shape as V90OrderNumber, but only slot 1
            /// carries data. Element 0 is the lookup key, and element 1 is read only by keys that
            /// split into two variants, such as "1", "5" and "19". The input must hold at least one
            /// element, and at least two when a branching key is matched.
            /// </summary>
            public static string[] SE70orderNumber(string[] ordernumberValue)
            {
                // The array starts with both slots null. The next line fills slot 0, and slot 1 is
                // filled only if a case below matches.
                string[] ordernumberstring = new string[2];
                // Slot 0 is "-" on every path. This keeps the result layout aligned with
                // V90OrderNumber, so a caller can treat both results the same way.
                ordernumberstring[0] = "-";
                // The case labels are not in numeric order, and a C# switch does not depend on
                // their order. A repeated label is a compile error, so every key maps to exactly
                // one branch. There is no default branch: an unknown key or a null element 0
                // leaves slot 1 null rather than "-".
                switch (ordernumberValue[0])
                {
                    // Element 1 is compared as text, not as a number. "4.5" matches, but "4.50" or
                    // "4,5" takes the else branch. Any code that formats this value before the
                    // call decides which order number comes back.
                    case "1":
                        if (ordernumberValue[1] == "4.5")
                        {
                            ordernumberstring[1] = "6SE7014-5FB61";
                        }
                        else
                        {
                            // Many literals in this switch end with one or more spaces, and they
                            // are returned unchanged. Callers that compare these strings or line
                            // them up in a display should trim them first.
                            ordernumberstring[1] = "6SE7011-5EP60 ";
                        }
                        break;
                    // Keys without an if, such as "3", never read element 1, so a one-element
                    // input is enough for them.
                    case "3":
                        ordernumberstring[1] = "6SE7013-0EP60 ";
                        break;
                    case "5":
                        // Key "5" with element 1 equal to "6.2" returns "6SE7016-2FB61  ". Any
                        // other element 1, including null, returns "6SE7015-0EP60  ".
                        if (ordernumberValue[1] == "6.2")
                        {
                            ordernumberstring[1] = "6SE7016-2FB61  ";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SE7015-0EP60  ";
                        }
                        break;
                    case "7":
                        // Key "7" splits on "7.8". Key "8" further down splits on the same text
                        // but returns different strings, so both the key and element 1 decide the
                        // result.
                        if (ordernumberValue[1] == "7.8")
                        {
                            ordernumberstring[1] = "6SE7017-8FB61 ";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SE7018-0EP60  ";
                        }
                        break;
                    case "9":
                        // Here the matching text "10.0" selects the first branch. An input of "10"
                        // would take the else branch, because the compare is literal.
                        if (ordernumberValue[1] == "10.0")
                        {
                            ordernumberstring[1] = "6SE7021-0EP60 ";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SE7018-0EA61  ";
                        }
                        break;
                    case "13":
                        ordernumberstring[1] = "6SE7021-4EP60 ";
                        break;
                    case "15":
                        ordernumberstring[1] = "6SE7022-1EP60  ";
                        break;
                    case "17":
                        // Key "17" splits on "11.0", the same text as key "16" below, yet the two
                        // keys return different order numbers in both branches.
                        if (ordernumberValue[1] == "11.0")
                        {
                            ordernumberstring[1] = "6SE7021-1UB61  ";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SE7022-7EP60  ";
                        }
                        break;
                    case "19":
                        if (ordernumberValue[1] == "13.2")
                        {
                            ordernumberstring[1] = "6SE7021-3TB61 ";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SE7023-4EP60  ";
                        }
                        break;
                    // Key "2" splits on "4.5" like key "1", but the two keys return different
                    // strings. Swapping the key changes the result even when element 1 is the
                    // same.
                    case "2":
                        if (ordernumberValue[1] == "4.5")
                        {
                            ordernumberstring[1] = "6SE7014-5UB61  ";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SE7012-0TP60 ";
                        }
                        break;

                    case "4":
                        // For key "4", only the exact text "6.4" selects the first literal. Any
                        // other text gives "6SE7014-0TP60 ".
                        if (ordernumberValue[1] == "6.4")
                        {
                            ordernumberstring[1] = "6SE7016-1TA61 ";

                        }
                        else
                        {
                            ordernumberstring[1] = "6SE7014-0TP60 ";
                        }
                        break;
                    case "6":
                        if (ordernumberValue[1] == "6.2")
                        {
                            ordernumberstring[1] = "6SE7016-2UB61  ";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SE7016-0TP60   ";
                        }
                        break;
                    case "8":
                        if (ordernumberValue[1] == "7.8")
                        {
                            ordernumberstring[1] = "6SE7017-8UB61  ";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SE7021-0TP60 ";
                        }
                        break;
                    // Some keys in this range, such as "10", have a single result and no
                    // second-element check.
                    case "10":
                        ordernumberstring[1] = "6SE7018-0TA61  ";
                        break;
                    case "12":
                        if (ordernumberValue[1] == "10.2")
                        {
                            ordernumberstring[1] = "6SE7021-0TA61 ";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SE7021-3TP60  ";
                        }
                        break;
                    case "14":
                        // Key "14" splits on "17.5". The matched value returns "6SE7021-8TP60 "
                        // and the else branch "6SE7021-1CA60  ".
                        if (ordernumberValue[1] == "17.5")
                        {
                            ordernumberstring[1] = "6SE7021-8TP60 ";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SE7021-1CA60  ";
                        }
                        break;
                    case "16":
                        if (ordernumberValue[1] == "11.0")
                        {
                            ordernumberstring[1] = "6SE7021-1FB61  ";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SE7022-6TP60  ";
                        }
                        break;
                    case "18":
                        if (ordernumberValue[1] == "13.2")
                        {
                            // This literal has spaces around its hyphen and no trailing space. It
                            // is returned exactly as written.
                            ordernumberstring[1] = "6SE7021 - 3EB61";
                        }
                        else
                        {
                            ordernumberstring[1] = "6SE7023-4TP60 ";
                        }
                        break;

                    case "20":
                        ordernumberstring[1] = "6SE7023-8TP60";
                        break;
                    case "21":
                        ordernumberstring[1] = "6SE7021-3CA60  ";
                        break;

                    // From here on, every case maps its key straight to one literal, and element 1
                    // is not consulted.
                    case "11":
                        ordernumberstring[1] = "6SE7021-0EA61  ";
                        break;
                    case "25":
                        ordernumberstring[1] = "6SE7021-8EB61    ";
                        break;
                    case "35":
                        ordernumberstring[1] = "6SE7022-6EC61 ";
                        break;
                    case "42":
                        ordernumberstring[1] = "6SE7023-4EC61  ";
                        break;
                    case "46":
                        ordernumberstring[1] = "6SE7023-8ED61 ";
                        break;
                    case "52":
                        ordernumberstring[1] = "6SE7024-7ED61  ";
                        break;
                    case "56":
                        ordernumberstring[1] = "6SE7026-0ED61";
                        break;
                    case "66":
                        ordernumberstring[1] = "6SE7027-2ED61";
                        break;
                    case "23":
                        ordernumberstring[1] = "6SE7021-5FB61 ";
                        break;
                    case "30":
                        ordernumberstring[1] = "6SE7022-2FC61 ";
                        break;
                    case "37":
                        ordernumberstring[1] = "6SE7023-0FD61 ";
                        break;
                    case "44":
                        ordernumberstring[1] = "6SE7023-4FD61 ";
                        break;
                    case "50":
                        ordernumberstring[1] = "6SE7024-7FD61 ";
                        break;
                    case "26":
                        ordernumberstring[1] = "6SE7021-8TB61   ";
                        break;
                    case "36":
                        ordernumberstring[1] = "6SE7022-6TC61  ";
                        break;
                    case "43":
                        ordernumberstring[1] = "6SE7023-4TC61   ";
                        break;
                    case "47":
                        ordernumberstring[1] = "6SE7023-8TD61 ";
                        break;
                    case "53":
                        ordernumberstring[1] = "6SE7024-7TD61";
                        break;
                    case "57":
                        ordernumberstring[1] = "6SE7026-0TD61  ";
                        break;
                    case "67":
                        ordernumberstring[1] = "6SE7027-2TD61 ";
                        break;
                    case "24":
                        ordernumberstring[1] = "6SE7021-5UB61  ";
                        break;
                    case "31":
                        ordernumberstring[1] = "6SE7022-2UC61 ";
                        break;
                    case "38":
                        ordernumberstring[1] = "6SE7023-0UD61 ";
                        break;
                    case "45":
                        ordernumberstring[1] = "6SE7023-4UD61 ";
                        break;
                    case "51":
                        ordernumberstring[1] = "6SE7024-7UD61  ";
                        break;
                    case "74":
                        ordernumberstring[1] = "6SE7031-0EE60";
                        break;
                    case "82":
                        ordernumberstring[1] = "6SE7031-2EF60  ";
                        break;
                    case "90":
                        ordernumberstring[1] = "6SE7031-5EF60";
                        break;
                    case "98":
                        ordernumberstring[1] = "6SE7031-8EF60  ";
                        break;
                    case "102":
                        ordernumberstring[1] = "6SE7032-1EG60";
                        break;
                    case "108":
                        ordernumberstring[1] = "6SE7032-6EG60 ";
                        break;
                    case "112":
                        ordernumberstring[1] = "6SE7033-2EG60";
                        break;
                    case "116":
                        ordernumberstring[1] = "6SE7033-7EG60";
                        break;
                    case "147":
                        ordernumberstring[1] = "6SE7035-1EK60 ";
                        break;
                    case "151":
                        ordernumberstring[1] = "6SE7036-0EK60 ";
                        break;
                    case "164":
                        ordernumberstring[1] = "6SE7037-0EK60 ";
                        break;
                    case "60":
                        ordernumberstring[1] = "6SE7026-1FE60";
                        break;
                    case "62":
                        ordernumberstring[1] = "6SE7026-6FE60 ";
                        break;
                    case "68":
                        ordernumberstring[1] = "6SE7028-0FF60 ";
                        break;
                    case "78":
                        ordernumberstring[1] = "6SE7031-1FF60 ";
                        break;
                    case "84":
                        ordernumberstring[1] = "6SE7031-3FG60";
                        break;
                    case "94":
                        ordernumberstring[1] = "6SE7031-6FG60";
                        break;
                    case "100":
                        ordernumberstring[1] = "6SE7032-0FG60 ";
                        break;
                    case "104":
                        ordernumberstring[1] = "6SE7032-3FG60 ";
                        break;

                    case "136":
                        ordernumberstring[1] = "6SE7033-0FK60 ";
                        break;
                    case "141":
                        ordernumberstring[1] = "6SE7033-5FK60 ";
                        break;
                    case "143":
                        ordernumberstring[1] = "6SE7034-5FK60 ";
                        break;
                    case "58":
                        ordernumberstring[1] = "6SE7026-0HF60 ";
                        break;
                    case "72":
                        ordernumberstring[1] = "6SE7028-2HF60 ";
                        break;
                    case "76":
                        ordernumberstring[1] = "6SE7031-0HG60 ";
                        break;
                    case "80":
                        ordernumberstring[1] = "6SE7031-2HF60  ";
                        break;
                    case "88":
                        ordernumberstring[1] = "6SE7031-5HG60 ";
                        break;
                    case "96":
                        ordernumberstring[1] = "6SE7031-7HG60 ";
                        break;
                    case "106":
                        ordernumberstring[1] = "6SE7032-1HG60  ";
                        break;

                    case "137":
                        ordernumberstring[1] = "6SE7033-0HK60";
                        break;
                    case "142":
                        ordernumberstring[1] = "6SE7033-5HK60 ";
                        break;
                    case "146":
                        ordernumberstring[1] = "6SE7034-5HK60 ";
                        break;
                    case "75":
                        ordernumberstring[1] = "6SE7031-0TE60  ";
                        break;
                    case "83":
                        ordernumberstring[1] = "6SE7031-2TF60  ";
                        break;
                    case "91":
                        ordernumberstring[1] = "6SE7031-5TF60 ";
                        break;
                    case "99":
                        ordernumberstring[1] = "6SE7031-8TF60 ";
                        break;
                    case "103":
                        ordernumberstring[1] = "6SE7032-1TG60 ";
                        break;
                    case "109":
                        ordernumberstring[1] = "6SE7032-6TG60 ";
                        break;
                    case "113":
                        ordernumberstring[1] = "6SE7033-2TG60 ";
                        break;
                    case "117":
                        ordernumberstring[1] = "6SE7033-7TG60 ";
                        break;
                    case "120":
                        ordernumberstring[1] = "6SE7035-1TJ60 ";
                        break;
                    case "123":
                        ordernumberstring[1] = "6SE7036-0TJ60 ";
                        break;
                    case "126":
                        ordernumberstring[1] = "6SE7037-0TK60  ";
                        break;
                    case "127":
                        ordernumberstring[1] = "6SE7038-6TK60  ";
                        break;
                    case "134":
                        ordernumberstring[1] = "6SE7041-1TM60 ";
                        break;
                    case "135":
                        ordernumberstring[1] = "6SE7041-1TK60  ";
                        break;
                    case "140":
                        ordernumberstring[1] = "6SE7041-3TM60 ";
                        break;
                    case "150":
                        ordernumberstring[1] = "6SE7041-6TM60";
                        break;
                    case "153":
                        ordernumberstring[1] = "6SE7042-1TQ60 ";
                        break;
                    case "154":
                        ordernumberstring[1] = "6SE7041-3TL60 ";
                        break;
                    case "163":
                        ordernumberstring[1] = "6SE7037-0TJ60  ";
                        break;
                    case "181":
                        ordernumberstring[1] = "6SE7038-6TS60 ";
                        break;
                    case "185":
                        ordernumberstring[1] = "6SE7041-1TS60 ";
                        break;
                    case "194":
                        ordernumberstring[1] = "6SE7042-5TN60 ";
                        break;
                    case "59":
                        ordernumberstring[1] = "6SE7026-0WF60  ";
                        break;
                    case "73":
                        ordernumberstring[1] = "6SE7028-2WF60 ";
                        break;
                    case "77":
                        ordernumberstring[1] = "6SE7031-0WG60";
                        break;
                    case "81":
                        ordernumberstring[1] = "6SE7031-2WG60 ";
                        break;
                    case "89":
                        ordernumberstring[1] = "6SE7031-5WG60 ";
                        break;
                    case "97":
                        ordernumberstring[1] = "6SE7031-7WG60 ";
                        break;
                    case "107":
                        ordernumberstring[1] = "6SE7032-1WG60  ";
                        break;
                    case "111":
                        ordernumberstring[1] = "6SE7033-0WJ60 ";
                        break;
                    case "115":
                        ordernumberstring[1] = "6SE7033-5WJ60  ";
                        break;
                    case "119":
                        ordernumberstring[1] = "6SE7034-5WJ60";
                        break;
                    case "122":
                        ordernumberstring[1] = "6SE7035-7WK60";
                        break;
                    case "125":
                        ordernumberstring[1] = "6SE7036-5WK60 ";
                        break;
                    case "129":
                        ordernumberstring[1] = "6SE7038-6WK60 ";
                        break;
                    case "131":
                        ordernumberstring[1] = "6SE7041-0WM60 ";
                        break;
                    case "133":
                        ordernumberstring[1] = "6SE7041-1WM60 ";
                        break;
                    case "139":
                        ordernumberstring[1] = "6SE7041-2WM60   ";
                        break;
                    case "145":
                        // For key "145", and for "149" just below, the returned value is one
                        // string holding two order numbers joined by a hyphen. Code that splits on
                        // "-" will see more pieces than for the other keys.
                        ordernumberstring[1] = "6SE7041-4WM60-6SE7041-4WQ60";
                        break;
                    case "149":
                        ordernumberstring[1] = "6SE7041-6WM60-6SE7041-6WQ60 ";
                        break;
                    case "152":
                        ordernumberstring[1] = "6SE7034-5WK60";
                        break;
                    case "156":
                        ordernumberstring[1] = "6SE7041-1WL60";
                        break;
                    case "158":
                        ordernumberstring[1] = "6SE7042-4WR60";
                        break;
                    case "160":
                        ordernumberstring[1] = "6SE7041-2WL60 ";
                        break;
                    case "162":
                        ordernumberstring[1] = "6SE7043-3WR60 ";
                        break;
                    case "166":
                        ordernumberstring[1] = "6SE7044-1WR60  ";
                        break;
                    case "170":
                        ordernumberstring[1] = "6SE7044-8WR60";
                        break;
                    case "174":
                        ordernumberstring[1] = "6SE7045-7WR60";
                        break;
                    case "178":
                        ordernumberstring[1] = "6SE7046-5WR60";
                        break;
                    case "180":
                        ordernumberstring[1] = "6SE7036-5WS60";
                        break;
                    case "183":
                        ordernumberstring[1] = "6SE7038-6WS60 ";
                        break;
                    case "187":
                        ordernumberstring[1] = "6SE7041-1WS60 ";
                        break;
                    case "189":
                        ordernumberstring[1] = "6SE7041-2WS60 ";
                        break;
                    case "191":
                        ordernumberstring[1] = "6SE7042-1WN60 ";
                        break;
                    case "193":
                        ordernumberstring[1] = "6SE7042-3WN60  ";
                        // The switch ends without a default branch, so control reaches the return
                        // with slot 1 still null for any key not listed above.
                        break;
                }
                // The result can therefore hold "-" in slot 0 and null in slot 1. Callers must
                // check slot 1 for null before using it.
                return ordernumberstring;
            }
            /// <summary>
            /// Builds a four-slot motor summary from an input of at least eight elements. Slot 0 is
            /// a type label chosen from element 0, slot 1 is element 1 passed through, slot 2 is a
            /// rating line built from elements 2 to 6, and slot 3 is an encoder label chosen from
            /// element 7. Elements beyond index 7 are ignored.
            /// </summary>
            public static string[] MotorData(string[] motordata)
            {
                // The layout of this result is shared with SE70MotorData and DCMMotorData, so a
                // caller can read slot positions the same way whichever method produced the array.
                string[] _motordata = new string[4];
                // Type codes are matched as strings. "10" and "100" are separate keys, and a
                // leading zero or surrounding space falls through to the default branch.
                switch (motordata[0])
                {
                    case "0":
                        _motordata[0] = "没有电机";
                        break;
                    case "1":
                        _motordata[0] = "异步电机";
                        break;
                    case "2":
                        _motordata[0] = "同步电机";
                        break;
                    case "5":
                        _motordata[0] = "他励同步电机";
                        break;
                    case "10":
                        // Some labels in this switch carry a trailing space, for example the "10"
                        // and "15" labels. Code comparing slot 0 against a fixed text needs to
                        // account for that.
                        _motordata[0] = "1LE1 异步电机 ";
                        break;
                    case "11":
                        _motordata[0] = "1LA1 异步电机";
                        break;
                    case "12":
                        _motordata[0] = "1LE2 异步电机";
                        break;
                    case "13":
                        _motordata[0] = "1LG6 异步电机";
                        break;
                    case "15":
                        _motordata[0] = "1LA5 异步电机 ";
                        break;
                    case "16":
                        _motordata[0] = "1LA6 异步电机";
                        break;
                    case "17":
                        _motordata[0] = "1LA7 异步电机";
                        break;
                    case "100":
                        _motordata[0] = "1LE1 异步电机";
                        break;
                    case "101":
                        _motordata[0] = "1PC1 异步电机";
                        break;
                    case "102":
                        _motordata[0] = "1PH2 异步电机";
                        break;
                    case "104":
                        _motordata[0] = "1PH4 异步电机";
                        break;
                    case "105":
                        _motordata[0] = "1LE5 异步电机";
                        break;
                    case "106":
                        _motordata[0] = "1LE6 异步电机";
                        break;
                    case "107":
                        _motordata[0] = "1PH7 异步电机";
                        break;
                    case "108":
                        _motordata[0] = "1PH8 异步电机";
                        break;
                    // Large codes such as "10000" and "10001" are still plain string keys, so no
                    // numeric range logic applies.
                    case "10000":
                        _motordata[0] = " 带有 DRIVE-CLiQ 的电机";
                        break;
                    case "10001":
                        _motordata[0] = " 带 DRIVE-CLiQ 第 2 数据组的电机";
                        break;
                    case "235":
                        _motordata[0] = "1FL6  电机";
                        break;


                    // Unknown or null type codes yield "-", so slot 0 is never null.
                    default:
                        _motordata[0] = "-";
                        break;

                }
                // Element 1 is copied unchanged. A null here stays null in slot 1, because no
                // lookup or check is applied.
                _motordata[1] = motordata[1];
                // C# string concatenation treats a null part as empty text.
                // {"1","M","400","10","5.5","50","1450","0"} gives "400V/10A/5.5KW/50Hz/1450rpm",
                // while an all-null rating gives "V/A/KW/Hz/rpm". The unit suffix is fixed as
                // "KW", whatever the source value's unit.
                _motordata[2] = motordata[2] + "V/" + motordata[3] + "A/" + motordata[4] + "KW/" + motordata[5] + "Hz/" + motordata[6] + "rpm";
                // Element 7 selects the encoder label, so the input needs at least eight elements.
                // Codes are grouped in numeric families, such as 200s, 1000s, 2000s, 3000s and
                // 10000s, but each must match a label exactly.
                switch (motordata[7])
                {
                    case "0":
                        _motordata[3] = "无编码器";
                        break;
                    case "9999":
                        _motordata[3] = "第三方编码器";
                        break;
                    case "202":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AS20 单圈";
                        break;
                    case "204":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AM20 多圈 4096";
                        break;
                    case "212":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AS21 单圈";
                        break;
                    case "214":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AM21 多圈 4096";
                        break;
                    case "222":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AS22 单圈";
                        break;
                    case "224":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AM22 多圈 4096";
                        break;
                    case "242":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AS24 单圈";
                        break;
                    case "244":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AM24 多圈 4096";
                        break;
                    case "1001":
                        _motordata[3] = "旋转变压器 1 速度";
                        break;
                    case "1002":
                        _motordata[3] = "旋转变压器 2 速度";
                        break;
                    case "1003":
                        _motordata[3] = "旋转变压器 4 速度";
                        break;
                    case "1004":
                        _motordata[3] = "旋转变压器 4 速度";
                        break;
                    // The 3000-series keys are not contiguous; "3004" and "3010", for example,
                    // have no case and reach the default branch.
                    case "3001":
                        _motordata[3] = "1024 HTL A/B R";
                        break;
                    case "3002":
                        _motordata[3] = "1024 TTL A/B R";
                        break;
                    case "3003":
                        _motordata[3] = "2048 HTL A/B R";
                        break;
                    case "3005":
                        _motordata[3] = "1024 HTL A/B";
                        break;
                    case "3006":
                        _motordata[3] = "1024 TTL A/B";
                        break;
                    case "3007":
                        _motordata[3] = "2048 HTL A/B";
                        break;
                    case "3008":
                        _motordata[3] = "2048 TTL A/B";
                        break;
                    case "3009":
                        _motordata[3] = "1024 HTL A/B 单极";
                        break;
                    case "3011":
                        _motordata[3] = " 2048 HTL A/B 单极";
                        break;
                    case "3020":
                        _motordata[3] = "2048 TTL A/B R 带传感";
                        break;
                    case "3081":
                        _motordata[3] = "SSI 单圈  24 V";
                        break;
                    case "3082":
                        _motordata[3] = "SSI 多圈 4096 24 V";
                        break;
                    case "3083":
                        _motordata[3] = "1024 HTL A/B SSI 单圈";
                        break;
                    case "3088":
                        _motordata[3] = "1024 HTL A/B SSI 单圈";
                        break;
                    case "3090":
                        _motordata[3] = "4096 HTL A/B SSI 单圈";
                        break;
                    case "3109":
                        _motordata[3] = "2000 nm TTL A/B R 距离编码";
                        break;
                    // The 10000-series keys produce labels that describe detected encoders. They
                    // are ordinary string keys like the rest.
                    case "10000":
                        _motordata[3] = "检测编码器";
                        break;
                    case "10050":
                        _motordata[3] = "检测出带 EnDat2.x 接口的编码器";
                        break;
                    case "10051":
                        _motordata[3] = "检测出的 DRIVE-CLiQ 编码器";
                        break;
                    case "10058":
                        _motordata[3] = "检测出的数字量绝对编码器";
                        break;
                    case "10059":
                        _motordata[3] = "检测出的数字量增量编码器";
                        break;
                    case "10100":
                        _motordata[3] = "检测编码器";
                        break;
                    // The 2000-series cases come after the 10000 group in source order, which has
                    // no effect on matching.
                    case "2001":
                        _motordata[3] = "2048 1Vpp A/B C/D R";
                        break;
                    case "2002":
                        _motordata[3] = "2048 1 Vpp A/B R";
                        break;
                    case "2003":
                        _motordata[3] = "256 1 Vpp A/B R";
                        break;
                    case "2004":
                        _motordata[3] = " 400 1 Vpp A/B R";
                        break;
                    case "2005":
                        _motordata[3] = " 512 1 Vpp A/B R";
                        break;
                    case "2006":
                        _motordata[3] = "192 1 Vpp A/B R";
                        break;
                    case "2007":
                        _motordata[3] = "480 1 Vpp A/B R";
                        break;
                    case "2008":
                        _motordata[3] = "800 1 Vpp A/B R";
                        break;
                    case "2010":
                        _motordata[3] = "18000 1 Vpp A/B R 距离编码的";
                        break;
                    case "2012":
                        _motordata[3] = "420 1 Vpp A/B R";
                        break;
                    case "2013":
                        _motordata[3] = "675 1 Vpp A/B R";
                        break;
                    case "2051":
                        _motordata[3] = "2048 1 Vpp A/B EnDat 多圈 4096";
                        break;
                    case "2052":
                        _motordata[3] = "32 1 Vpp A/B EnDat 多圈 4096";
                        break;
                    case "2053":
                        _motordata[3] = "512 1 Vpp A/B EnDat 多圈 4096";
                        break;
                    case "2054":
                        _motordata[3] = "16 1 Vpp A/B EnDat 多圈 4096";
                        break;
                    case "2055":
                        _motordata[3] = "2048 1 Vpp A/B EnDat 单圈";
                        break;
                    case "2081":
                        _motordata[3] = "2048 1 Vpp A/B SSI 单圈";
                        break;
                    case "2082":
                        _motordata[3] = "2048 1 Vpp A/B SSI 多圈 4096";
                        break;
                    case "2083":
                        _motordata[3] = "2048 1 Vpp A/B SSI 单圈  故障位";
                        break;
                    case "2084":
                        _motordata[3] = "2048 1 Vpp A/B SSI 多圈 4096 故障位";
                        break;
                    case "2110":
                        _motordata[3] = "4000 nm 1 Vpp A/B R 距离编码的";
                        break;
                    case "2111":
                        _motordata[3] = "20000 nm 1 Vpp A/B R 距离编码的";
                        break;
                    case "2112":
                        _motordata[3] = "40000 nm 1 Vpp A/B R 距离编码的";
                        break;
                    case "2151":
                        _motordata[3] = "16000 nm 1 Vpp A/B, EnDat 分辨率 100 nm";
                        break;
                    // An unrecognised or null encoder code gives "-", so all four slots are
                    // non-null except slot 1.
                    default:
                        _motordata[3] = "-";
                        break;
                }
                // The returned array is newly created for this call, and its slot 1 refers to the
                // same string object as the input element.
                return _motordata;
            }
            /// <summary>
            /// Builds the same four-slot summary as MotorData, but from a layout where different
            /// indices matter. Elements 0 to 7 are always read, element 8 only on the default
            /// encoder branch, element 9 for the HTL-style encoder codes, and elements 10 and 11
            /// only for encoder code "5". A short array works as long as the branch actually taken
            /// stays within bounds.
            /// </summary>
            public static string[] SE70MotorData(string[] motordata)
            {
                string[] _motordata = new string[4];
                // Only "10", "11" and "2" have fixed labels. Any other value is appended to a
                // message, so "7" yields that message followed by "7", and null yields the message
                // alone.
                switch (motordata[0])
                {
                    case "10":                       
                        _motordata[0] = "异步同步 IEC (国际标准)";
                        break;
                    case "11":
                        _motordata[0] = "异步同步 NEMA (US 标准)";
                        break;
                    case "2":
                        _motordata[0] = "1PH7/1PL6/1PH4)";
                        break;
                    default:
                        _motordata[0] = "无法识别到电机类型" + motordata[0];
                        break;
                }
                // Any input[1] other than "1" or "2" gives "第三方电机", "1" gives the model name,
                // and "2" gives "西门子电机，没有录入".
                if (motordata[1] != "2" && motordata[1] != "1")
                {
                    _motordata[1] = "第三方电机";
                }
                else if (motordata[1] == "1")
                {
                    _motordata[1] = "1PH7101-2HF";
                }
                else
                {
                    _motordata[1] = "西门子电机，没有录入";
                }
                // This rating line uses "hp" where MotorData uses "KW".
                // {"10","1","460","12","10","60","1750","10"} gives "460V/12A/10hp/60Hz/1750rpm".
                _motordata[2] = motordata[2] + "V/" + motordata[3] + "A/" + motordata[4] + "hp/" + motordata[5] + "Hz/" + motordata[6] + "rpm";
                // Element 7 chooses how slot 3 is built. Several cases splice further input
                // elements into the label instead of using fixed text.
                switch (motordata[7])
                {
                    case "10":
                        // Code "10" is the only fixed-text case in this switch that does not
                        // depend on later elements, apart from "13" and "14".
                        _motordata[3] = "无编码器";
                        break;
                    case "11":
                        // Element 9 is placed before the label, so "1024" gives "1024 HTL". If
                        // element 9 is null, the result starts with the space.
                        _motordata[3] = motordata[9] + " HTL";
                        break;
                    case "12":
                        // Codes "12", "15" and "16" also prefix element 9, so any of them needs an
                        // input of at least ten elements.
                        _motordata[3] = motordata[9] + " 带控制通道的HTL";
                        break;
                    case "13":
                        // Codes "13" and "14" use fixed text, and element 9 is not read.
                        _motordata[3] = "经过模拟量输入口1的模拟测速机";
                        break;
                    case "14":
                        _motordata[3] = "经过模拟量输入口2的模拟测速机";
                        break;
                    case "15":
                        _motordata[3] = motordata[9] + " 带零脉冲的脉冲编码器HTL";
                        break;
                    case "16":
                        _motordata[3] = motordata[9] + " 带零脉冲和控制通道的脉冲编码器HTL";
                        break;
                    case "5":
                        // Element 11 comes first, followed by whatever AnalyzeInput returns for
                        // element 10. This is the only case that needs twelve elements, and the
                        // result depends on that other method.
                        _motordata[3] = motordata[11] + AnalyzeInput(motordata[10]);
                        break;
                    default:
                        // Unknown codes fall here: the label text is followed by element 8, so the
                        // input must contain index 8 even though no other branch reads it. Element
                        // 7 itself does not appear in this message.
                        _motordata[3] = "未知编码器,P130的值" + motordata[8];
                        break;
                }
                // Slot 3 is always assigned because the switch has a default branch. Slots 0 and 1
                // are likewise set on every path.
                return _motordata;
            }
           
            /// <summary>
            /// Builds the four-slot summary for an input of at least four elements whose layout
            /// differs from MotorData. Elements 0 to 2 form the rating line, and element 3 selects
            /// the encoder label.
            /// </summary>
            public static string[] DCMMotorData(string[] motordata)
            {
                string[] _motordata = new string[4];
                // This switch contains only a default branch, so slot 0 is the same label for
                // every input, including null. Element 0 matters only in the rating line below.
                switch (motordata[0])
                {                  
                    default:
                        _motordata[0] = "直流电机";
                        break;

                }
                // Slot 1 is fixed at "-". This input layout carries no model value, so nothing is
                // passed through.
                _motordata[1] = "-";
                // Element 0 is given a "V" suffix, and elements 1 and 2 are each given an "A"
                // suffix. {"440","120","2.5","0"} gives "440V/120A/2.5A", and null elements
                // concatenate as empty text.
                _motordata[2] = motordata[0] + "V/" + motordata[1] + "A/" + motordata[2] + "A";
                // Element 3 is looked up in a table whose keys and labels match MotorData's
                // encoder switch line for line. Editing one copy leaves the other unchanged, so
                // the two methods can drift apart.
                switch (motordata[3])
                {
                    case "0":
                        _motordata[3] = "无编码器";
                        break;
                    case "9999":
                        _motordata[3] = "第三方编码器";
                        break;
                    case "202":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AS20 单圈";
                        break;
                    case "204":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AM20 多圈 4096";
                        break;
                    case "212":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AS21 单圈";
                        break;
                    case "214":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AM21 多圈 4096";
                        break;
                    case "222":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AS22 单圈";
                        break;
                    case "224":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AM22 多圈 4096";
                        break;
                    case "242":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AS24 单圈";
                        break;
                    case "244":
                        _motordata[3] = "DRIVE-CLiQ 编码器 AM24 多圈 4096";
                        break;
                    case "1001":
                        _motordata[3] = "旋转变压器 1 速度";
                        break;
                    case "1002":
                        _motordata[3] = "旋转变压器 2 速度";
                        break;
                    case "1003":
                        _motordata[3] = "旋转变压器 4 速度";
                        break;
                    case "1004":
                        _motordata[3] = "旋转变压器 4 速度";
                        break;
                    case "3001":
                        _motordata[3] = "1024 HTL A/B R";
                        break;
                    case "3002":
                        _motordata[3] = "1024 TTL A/B R";
                        break;
                    case "3003":
                        _motordata[3] = "2048 HTL A/B R";
                        break;
                    case "3005":
                        _motordata[3] = "1024 HTL A/B";
                        break;
                    case "3006":
                        _motordata[3] = "1024 TTL A/B";
                        break;
                    case "3007":
                        _motordata[3] = "2048 HTL A/B";
                        break;
                    case "3008":
                        _motordata[3] = "2048 TTL A/B";
                        break;
                    case "3009":
                        _motordata[3] = "1024 HTL A/B 单极";
                        break;
                    case "3011":
                        _motordata[3] = " 2048 HTL A/B 单极";
                        break;
                    case "3020":
                        _motordata[3] = "2048 TTL A/B R 带传感";
                        break;
                    case "3081":
                        _motordata[3] = "SSI 单圈  24 V";
                        break;
                    case "3082":
                        _motordata[3] = "SSI 多圈 4096 24 V";
                        break;
                    case "3083":
                        _motordata[3] = "1024 HTL A/B SSI 单圈";
                        break;
                    case "3088":
                        _motordata[3] = "1024 HTL A/B SSI 单圈";
                        break;
                    case "3090":
                        _motordata[3] = "4096 HTL A/B SSI 单圈";
                        break;
                    case "3109":
                        _motordata[3] = "2000 nm TTL A/B R 距离编码";
                        break;
                    case "10000":
                        _motordata[3] = "检测编码器";
                        break;
                    case "10050":
                        _motordata[3] = "检测出带 EnDat2.x 接口的编码器";
                        break;
                    case "10051":
                        _motordata[3] = "检测出的 DRIVE-CLiQ 编码器";
                        break;
                    case "10058":
                        _motordata[3] = "检测出的数字量绝对编码器";
                        break;
                    case "10059":
                        _motordata[3] = "检测出的数字量增量编码器";
                        break;
                    case "10100":
                        _motordata[3] = "检测编码器";
                        break;
                    case "2001":
                        _motordata[3] = "2048 1Vpp A/B C/D R";
                        break;
                    case "2002":
                        _motordata[3] = "2048 1 Vpp A/B R";
                        break;
                    case "2003":
                        _motordata[3] = "256 1 Vpp A/B R";
                        break;
                    case "2004":
                        _motordata[3] = " 400 1 Vpp A/B R";
                        break;
                    case "2005":
                        _motordata[3] = " 512 1 Vpp A/B R";
                        break;
                    case "2006":
                        _motordata[3] = "192 1 Vpp A/B R";
                        break;
                    case "2007":
                        _motordata[3] = "480 1 Vpp A/B R";
                        break;
                    case "2008":
                        _motordata[3] = "800 1 Vpp A/B R";
                        break;
                    case "2010":
                        _motordata[3] = "18000 1 Vpp A/B R 距离编码的";
                        break;
                    case "2012":
                        _motordata[3] = "420 1 Vpp A/B R";
                        break;
                    case "2013":
                        _motordata[3] = "675 1 Vpp A/B R";
                        break;
                    case "2051":
                        _motordata[3] = "2048 1 Vpp A/B EnDat 多圈 4096";
                        break;
                    case "2052":
                        _motordata[3] = "32 1 Vpp A/B EnDat 多圈 4096";
                        break;
                    case "2053":
                        _motordata[3] = "512 1 Vpp A/B EnDat 多圈 4096";
                        break;
                    case "2054":
                        _motordata[3] = "16 1 Vpp A/B EnDat 多圈 4096";
                        break;
                    case "2055":
                        _motordata[3] = "2048 1 Vpp A/B EnDat 单圈";
                        break;
                    case "2081":
                        _motordata[3] = "2048 1 Vpp A/B SSI 单圈";
                        break;
                    case "2082":
                        _motordata[3] = "2048 1 Vpp A/B SSI 多圈 4096";
                        break;
                    case "2083":
                        _motordata[3] = "2048 1 Vpp A/B SSI 单圈  故障位";
                        break;
                    case "2084":
                        _motordata[3] = "2048 1 Vpp A/B SSI 多圈 4096 故障位";
                        break;
                    case "2110":
                        _motordata[3] = "4000 nm 1 Vpp A/B R 距离编码的";
                        break;
                    case "2111":
                        _motordata[3] = "20000 nm 1 Vpp A/B R 距离编码的";
                        break;
                    case "2112":
                        _motordata[3] = "40000 nm 1 Vpp A/B R 距离编码的";
                        break;
                    case "2151":
                        _motordata[3] = "16000 nm 1 Vpp A/B, EnDat 分辨率 100 nm";
                        break;
                    // As in MotorData, an unlisted or null code gives "-", so every slot in this
                    // result is non-null.
                    default:
                        _motordata[3] = "-";
                        break;
                }
                // Each call returns its own array, and none of the input elements are modified.
                return _motordata;
            }           
        }
    }
}
