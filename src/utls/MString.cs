/*
 * Wraps a StringBuilder so game code can build text with few allocations. Integers are appended
 * digit by digit, Clear overwrites used space with '\0', and ToStringNonAlloc returns the
 * builder's internal string through reflection instead of a ToString copy. Compare, CompareToUpper
 * and IsEmpty treat '\0' as the end of the text, which matches that padding. Static helpers split
 * bracketed comma lists, read "(key,value)" curve text into float pairs, strip digits and indent
 * JSON. The curve and digit helpers share one static scratch MString, so each call must finish
 * before another starts.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Reflection;
using Random = UnityEngine.Random;

//MString顾名思义是“我的字符串”
//用以分离上层和底层代码，上层使用封装后的字符串处理函数，底层为C#的StringBuilder类
namespace utls
{
    /// <summary>
    /// 类似于StringBuilder的字符串类，上层对外的字符串编辑封装类
    /// </summary>
    public class MString
    {
        private System.Text.StringBuilder sb;

        /// <summary>
        /// Split marks for ParseJsonToList: index 0 opens the list, 1 closes it and 2 separates
        /// items.
        /// </summary>
        private static readonly char[] ParseMark = new char[] { '[', ']', ',' };
        /// <summary>
        /// Marks read by GetCurveType: '(' starts a pair, ',' ends the key and ')' ends the value.
        /// </summary>
        private static readonly char[] CurveParseMark = new char[] { '(', ',', ')' };
        /// <summary>
        /// Handle to the builder's non-public _str field. Every constructor looks it up once, and
        /// only ToStringNonAlloc reads it.
        /// </summary>
        private System.Reflection.FieldInfo fInfo;

        public MString()
        {
            // The parameterless buffer has a maximum capacity of 128 characters. StringBuilder
            // throws ArgumentOutOfRangeException on appends past that limit, and ToStringNonAlloc
            // pads up to it.
            sb = new StringBuilder(0, 128);
            fInfo = sb.GetType().GetField("_str", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        }
        public MString(int capacity)
        {
            sb = new StringBuilder(capacity);
            fInfo = sb.GetType().GetField("_str", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        }

        public MString(string value)
        {
            sb = new StringBuilder(value);
            fInfo = sb.GetType().GetField("_str", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        }

        public MString(int capacity, int maxCapacity)
        {
            sb = new StringBuilder(capacity, maxCapacity);
            fInfo = sb.GetType().GetField("_str", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        }

        public MString(string value, int capacity)
        {
            sb = new StringBuilder(value, capacity);
            fInfo = sb.GetType().GetField("_str", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        }

        public MString(string value, int startIndex, int length, int capacity)
        {
            sb = new StringBuilder(value, startIndex, length, capacity);
            fInfo = sb.GetType().GetField("_str", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        }

        public int Capacity { get { return sb.Capacity; } }
        public int Length
        {
            get { return sb.Length; }
            set { sb.Length = value; }
        }
        public int MaxCapacity { get { return sb.MaxCapacity; } }

        #region 增、减、查、改
        public char this[int index]
        {
            get { return sb[index]; }
            set { sb[index] = value; }
        }

        //Clear and Append
        public void ClearAppend(string str)
        {
            Clear();
            sb.Append(str);
        }

        public void ClearAppend(char c)
        {
            Clear();
            sb.Append(c);
        }

        public void ClearAppend_Int(int number)
        {
            Clear();
            Append_Int(number);
        }

        //Append
        public void Append(string str)
        {
            sb.Append(str);
        }

        public void Append(MString mstr)
        {
            // Casting to object makes StringBuilder append the other builder's ToString result.
            // This copies its whole current length, including any '\0' it holds inside that
            // length.
            sb.Append((object)mstr.sb);
        }

        public void Append(char ch)
        {
            sb.Append(ch);
        }
        public void Append(char[] ch)
        {
            sb.Append(ch);
        }

        /// <summary>
        /// Appends str[strStartIndex .. strStartIndex+Length) one character at a time. A zero
        /// length, or a range running past the end, appends nothing: for "abcd", start 1 with
        /// length 2 adds "bc", while start 3 with length 2 adds nothing.
        /// </summary>
        public void AppendSubString(string str, int strStartIndex, int Length)
        {
            if (Length == 0)
                return;

            int indexable = strStartIndex + Length;
            if (indexable > str.Length)
                return;
            if (strStartIndex > str.Length)
                return;

            for (int i = strStartIndex; i < indexable; i++)
            {
                if (str.Length == i)
                    return;

                sb.Append(str[i]);
            }
        }
        /// <summary>
        /// Same range rules as the string overload, read through the other MString's indexer.
        /// </summary>
        public void AppendSubString(MString str, int strStartIndex, int Length)
        {
            if (Length == 0)
                return;

            int indexable = strStartIndex + Length;
            if (indexable > str.Length)
                return;
            if (strStartIndex > str.Length)
                return;

            for (int i = strStartIndex; i < indexable; i++)
            {
                if (str.Length == i)
                    return;

                sb.Append(str[i]);
            }
        }

        public void AppendFormat(string format, object arg0)
        {
            sb.AppendFormat(format, arg0);
        }

        public void AppendFormat(string format, object arg0, object arg1)
        {
            sb.AppendFormat(format, arg0, arg1);
        }

        public void AppendFormat(string format, object arg0, object arg1, object arg2)
        {
            sb.AppendFormat(format, arg0, arg1, arg2);
        }

        public void Append(int ch)
        {
            sb.Append(ch);
        }

        public void Append(float fl)
        {
            sb.Append(fl);
        }

        /// <summary>
        /// Writes decimal digits without int.ToString. It counts the digits, builds the matching
        /// power of ten, then takes the leading digit off each step. For 305 the count shrinks 305
        /// → 30 → 3, giving 3 digits and i = 100; the loop then appends Maths.cNumber[3], [0]
        /// and [5]. A negative number first gets '-' and is negated.
        /// </summary>
        public void Append_Int(int number)
        {
            if (number < 0)
            {
                sb.Append("-");
                number = -number;
            }

            int digit = -1;
            int rest = number;
            int xLength = 1;

            while (rest / 10 != 0)
            {
                rest /= 10;
                xLength++;
            }

            int i = 1;

            for (int Times = 1; Times < xLength; Times++)
            {
                i *= 10;
            }
            for (int Times = 0; Times < xLength; Times++)
            {
                digit = number / i;
                number -= digit * i;
                i /= 10;
                sb.Append(Maths.cNumber[digit]);
            }
        }
        #endregion

        #region 自定义运算
        /// <summary>
        /// 调用回收池的ToString时，StringBuilder中不可用的部分会导致乱码，需要进行清空
        /// </summary>
        public void Clear()
        {
            // Drops Length to 0, appends one '\0' per old character, then drops Length to 0 again.
            // A buffer that held 5 characters ends up with 5 zeros in storage and an empty length.
            int Length = sb.Length;
            sb.Length = 0;
            for (int i = 0; i < Length; i++)
            {
                sb.Append((char)0);
            }
            sb.Length = 0;
        }

        /// <summary>
        /// 用来判定字符串是否相同，较慢方法。
        /// </summary>
        /// <param name="mstr"></param>
        public bool Compare(string mstr)
        {
            // Returns true only when both texts reach a '\0' at the same index with every earlier
            // character equal. The buffer therefore needs a terminator, such as the one
            // ToStringNonAlloc appends, and mstr must hold one too. "ab\0" against "ab\0" is true,
            // while a buffer "ab" with no '\0' leaves the loop and returns false.
            int Length2 = mstr.Length;
            int Length1 = sb.Length;
            for (int i = 0; i < Length1; i++)
            {
                if (Length2 <= i)
                    return false;

                if (sb[i] != mstr[i])
                    return false;

                if (sb[i] == mstr[i] && sb[i] == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 用来判定字符串是否相同，较慢方法。自动对对比的字符串小写转大写
        /// </summary>
        /// <param name="mstr"></param>
        public bool CompareToUpper(string mstr)
        {
            // Only the buffer's characters are upper-cased, so mstr must already be upper case.
            // The '\0' terminator rule of Compare applies in the same way.
            int Length2 = mstr.Length;
            int Length1 = sb.Length;
            for (int i = 0; i < Length1; i++)
            {
                if (Length2 <= i)
                    return false;

                if (char.ToUpper(sb[i]) != mstr[i])
                    return false;

                if (sb[i] == mstr[i] && sb[i] == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 判定是否为空
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty
        {
            get
            {
                // A leading '\0' also counts as empty, so a buffer zero-filled by Clear reads as
                // empty even when Length is not zero.
                int Length = sb.Length;
                if (Length == 0)
                    return true;

                if (sb[0] == 0)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// 是否包含某字符
        /// </summary>
        /// <param name="ch">欲检索的字符</param>
        /// <returns></returns>
        public bool Contains(char ch)
        {
            int Length = sb.Length;
            for (int i = 0; i < Length; i++)
            {
                if (sb[i] == ch)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 返回某个字符的第一个下标，若返回-1则说明string中没有该字符
        /// </summary>
        /// <param name="ch"></param>
        /// <returns></returns>
        public int IndexOf(char ch)
        {
            int Length = sb.Length;
            for (int i = 0; i < Length; i++)
            {
                if (sb[i] == ch)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 返回某个字符的第一个下标，若返回-1则说明string中没有该字符(此方法从指定的索引处开始向后索引)
        /// </summary>
        /// <param name="ch"></param>
        /// <param name="startIndex"></param>
        /// <returns></returns>
        public int IndexOf(char ch, int startIndex)
        {
            // Searches from startIndex up to the current length; a startIndex at or past the end
            // returns -1.
            int Length = sb.Length;
            for (int i = startIndex; i < Length; i++)
            {
                if (sb[i] == ch)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 取一段字
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        public char[] SubChar(int startIndex, int endIndex)
        {
            int Length = endIndex - startIndex;
            char[] ch = new char[Length];
            for (int i = 0; i < Length; i++)
            {
                if (sb.Length <= startIndex + i)
                {
                    return ch;
                }
                ch[i] = sb[startIndex + i];
            }
            return ch;
        }

        public void SubChar(int startIndex, int endIndex, char[] output)
        {
            int Length = endIndex - startIndex;
            for (int i = 0; i < Length; i++)
            {
                if (sb.Length <= startIndex + i || output.Length <= i)
                {
                    return;
                }
                output[i] = sb[startIndex + i];
            }
        }

        /// <summary>
        /// 将数字型的字符串截取为数
        /// </summary>
        /// <param name="startIndex">开始目录</param>
        /// <param name="length">想要解析的长度</param>
        /// <returns>解析得到的int值</returns>
        public int SubInt(int startIndex, int length)
        {
            // Reads digits from startIndex until Maths.CharToInt returns -1 or the range ends,
            // multiplying by ten before adding each digit. A range past the end returns 0, and no
            // sign is read. For "12a4", start 0 with length 4 gives 12.
            int number = 0;
            int endindex = startIndex + length;
            if (endindex > sb.Length || startIndex > sb.Length)
                return number;

            for (int i = startIndex; i < endindex; i++)
            {
                int result = Maths.CharToInt(sb[i]);
                if (result != -1)
                {
                    number *= 10;//先进位，后加
                    number += result;
                }
                else
                {
                    break;
                }
            }
            return number;
        }

        /// <summary>
        /// 转换这个字符串，直到找到不能转换的字符串
        /// </summary>
        /// <returns></returns>
        public int ToInt()
        {
            // Same digit loop over the whole buffer, so leading non-digits give 0 and "42px" gives
            // 42.
            int number = 0;

            int Length = sb.Length;
            for (int i = 0; i < Length; i++)
            {
                int result = Maths.CharToInt(sb[i]);
                if (result != -1)
                {
                    number *= 10;//先进位，后加
                    number += result;
                }
                else
                {
                    break;
                }
            }
            return number;
        }

        /// <summary>
        /// 将数字型的字符串截取为数
        /// </summary>
        /// <param name="startIndex">开始目录</param>
        /// <param name="length">想要解析的长度</param>
        /// <returns>解析得到的int值</returns>
        public static int SubInt(string str, int startIndex, int length)
        {
            // String counterpart of SubInt, with the same bounds check and the same stop at the
            // first non-digit.
            int number = 0;
            int endindex = startIndex + length;
            if (endindex > str.Length || startIndex > str.Length)
                return number;

            for (int i = startIndex; i < endindex; i++)
            {
                int result = Maths.CharToInt(str[i]);
                if (result != -1)
                {
                    number *= 10;//先进位，后加
                    number += result;
                }
                else
                {
                    break;
                }
            }
            return number;
        }

        #endregion

        #region 转换回String
        /// <summary>
        /// 转换回String。若使用此方法则该MString则不能再次调用Clear清空
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return sb.ToString();
        }

        public string ToString(int startIndex, int length)
        {
            return sb.ToString(startIndex, length);
        }

        /// <summary>
        /// 尽量让StringBuilder可以转换的长度足够长而不出现乱码
        /// </summary>
        /// <returns></returns>
        public string ToStringNonAlloc(bool cleanAfterLength = true)
        {
            // Pads the free tail with '\0' up to MaxCapacity so the internal storage beyond the
            // text is zeroed. When the maximum is larger, padding stops after index 16392. Length
            // is then restored so the padding does not count as text: with Length 10 and
            // MaxCapacity 128, 118 zeros are written and Length goes back to 10.
            if (cleanAfterLength)
            {
                int Length = sb.Length;
                if (Length < sb.MaxCapacity)
                {
                    for (int i = Length; i < sb.MaxCapacity; i++)
                    {
                        sb.Append((char)0);
                        if (i > 16392)
                            break;
                    }
                }
                sb.Length = Length;
            }
            // This single '\0' becomes part of the content, bringing Length to 11 in the example
            // above. It is the terminator that Compare, CompareToUpper and IsEmpty look for. The
            // returned object is whatever _str holds, not a copy made by ToString.
            sb.Append((char)0);
            return fInfo.GetValue(sb) as string;
            //为了尽量的满足MaxCapacity，所以for循环结束后还需要append一个\0，使得该区域和回收池区域连接起来
            //但是若直接在for中append\0，会使得StringBuilder不可重复使用(重复使用后会导致乱码和某些区域死锁)
        }
        #endregion

        #region 特殊定制内容
        #region MessageStyle，对话框显示内容的一个换行符
        public void ReplaceSpaceWithNewline()
        {
            // Only a trailing space-like character past index 0 becomes '\n', so a one-character
            // buffer is left unchanged.
            int rightmost = sb.Length - 1;
            if (rightmost > 0 && IsSpace(sb[rightmost]))
            {
                sb[rightmost] = '\n';
            }
        }
        // Filter space characters which can be replaced by '\n'.
        private static bool IsSpace(int ch)
        {
            // Matches the ordinary space plus the Unicode thin space, hair space and zero-width
            // space (U+2009, U+200A, U+200B).
            return (ch == 0x20) || (ch == 0x200A) || (ch == 0x200B) || (ch == 0x2009);
        }
        public void EndLine()
        {
            // Ends the line by reusing a trailing replaceable space when there is one, otherwise
            // by appending '\n'.
            int rightmost = sb.Length - 1;
            if (rightmost > 0 && IsSpace(sb[rightmost]))
            {
                sb[rightmost] = '\n';
            }
            else
            {
                sb.Append('\n');
            }
        }
        #endregion

        #region MJson、Json解析
        /// <summary>
        /// 输入Json，返回解析结果，单位为Json块
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static List<string> ParseJsonToList(string json)
        {
            // Keeps only the last '[' and the last ']' positions but records every comma anywhere,
            // so the input is expected to be one flat bracketed list. Items are cut verbatim
            // between those marks, with spaces and quotes included.
            List<string> output = new List<string>();
            int startword = 0;
            int endword = 0;
            List<int> commas = new List<int>();

            for (int i = 0; i < json.Length; i++)
            {
                if (json[i] == ParseMark[0])
                {
                    startword = i;
                }
                else if (json[i] == ParseMark[1])
                {
                    endword = i;
                }
                else if (json[i] == ParseMark[2])
                {
                    commas.Add(i);
                }
            }

            // With two or more commas, the first item runs from after '[' to the first comma,
            // middle items lie between commas, and the last runs from the final comma to ']'.
            // "[a,b,c]" gives "a", "b" and "c".
            if (commas.Count >= 2)
            {
                output.Add(json.Substring(startword + 1, commas[0] - (startword + 1)));

                for (int i = 0, length = commas.Count - 1; i < length; i++)
                {
                    output.Add(json.Substring(commas[i] + 1, commas[i + 1] - (commas[i] + 1)));
                }

                output.Add(json.Substring(commas[commas.Count - 1] + 1, endword - (commas[commas.Count - 1] + 1)));
            }
            else if (commas.Count == 1)
            {
                output.Add(json.Substring(startword + 1, commas[0] - (startword + 1)));
                output.Add(json.Substring(commas[0] + 1, endword - (commas[0] + 1)));
            }
            else
            {
                // With no commas, the body is added only when it holds at least one character, so
                // "[]" gives an empty list and "[a]" gives "a".
                if (endword - startword > 1)
                    output.Add(json.Substring(startword + 1, endword - (startword + 1)));
            }
            return output;
        }

        /// <summary>
        /// Scratch buffer shared by both ParseCurve overloads and RemoveDigits. It is created on
        /// first use with capacity 64 and no 128 limit, and each call clears it before use.
        /// </summary>
        private static MString temp;

        /// <summary>
        /// Collects Number characters into temp, parses the key at ',' and the value at ')', and
        /// adds a pair at every ')'. Characters GetCurveType maps to StartKey or None fall through
        /// the switch and are dropped. With digits classed as Number, "(0.5,1)(2,3)" gives (0.5,1)
        /// and (2,3).
        /// </summary>
        public static List<KeyValuePair<float, float>> ParseCurve(string str)
        {
            List<KeyValuePair<float, float>> output = new List<KeyValuePair<float, float>>();

            CurveParseMarkType type = CurveParseMarkType.None;

            if (temp == null)
                temp = new MString(64);

            temp.Clear();

            float key = 0;
            float value = 0;

            for (int i = 0, length = str.Length; i < length; i++)
            {
                char ch = str[i];

                type = GetCurveType(ch);

                switch (type)
                {
                    case CurveParseMarkType.Number: temp.Append(ch); break;

                    case CurveParseMarkType.EndKey:
                        {
                            if (!float.TryParse(temp.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out key))
                                Debug.LogWarning("ParseShakeCurve warning: key is not float! so this curve key would be ignore!");
                            temp.Clear();
                        }
                        break;

                    case CurveParseMarkType.EndValue:
                        {
                            if (!float.TryParse(temp.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                                Debug.LogWarning("ParseShakeCurve warning: value is not float! so this curve key would be ignore!");

                            KeyValuePair<float, float> pair = new KeyValuePair<float, float>(key, value);
                            // Resetting both after each pair keeps one pair's key from carrying
                            // into the next.
                            key = value = 0;
                            output.Add(pair);
                            temp.Clear();
                        }
                        break;
                }
            }
            return output;
        }

        /// <summary>
        /// Same parse as the list-returning overload, but it appends to a caller-supplied list
        /// without clearing it, so no new list is made per call.
        /// </summary>
        public static void ParseCurve(string str, List<KeyValuePair<float, float>> output)
        {
            CurveParseMarkType type = CurveParseMarkType.None;

            if (temp == null)
                temp = new MString(64);

            temp.Clear();

            float key = 0;
            float value = 0;

            for (int i = 0, length = str.Length; i < length; i++)
            {
                char ch = str[i];

                type = GetCurveType(ch);

                switch (type)
                {
                    case CurveParseMarkType.Number: temp.Append(ch); break;

                    case CurveParseMarkType.EndKey:
                        {
                            if (!float.TryParse(temp.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out key))
                                Debug.LogWarning("ParseShakeCurve warning: key is not float! so this curve key would be ignore!");
                            temp.Clear();
                        }
                        break;

                    case CurveParseMarkType.EndValue:
                        {
                            if (!float.TryParse(temp.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                                Debug.LogWarning("ParseShakeCurve warning: value is not float! so this curve key would be ignore!");

                            KeyValuePair<float, float> pair = new KeyValuePair<float, float>(key, value);
                            key = value = 0;
                            output.Add(pair);
                            temp.Clear();
                        }
                        break;
                }
            }
        }

        enum CurveParseMarkType
        {
            None = -1,
            StartKey = 0,
            EndKey = 1,
            EndValue = 2,
            Number = 3,
            Count = 4
        }

        /// <summary>
        /// The marks are tested before the digit check, so ',' and ')' never become part of a
        /// number. Only digits and '.' are kept as Number.
        /// </summary>
        static CurveParseMarkType GetCurveType(char c)
        {
            if (c == CurveParseMark[0])
                return CurveParseMarkType.StartKey;
            else if (c == CurveParseMark[1])
                return CurveParseMarkType.EndKey;
            else if (c == CurveParseMark[2])
                return CurveParseMarkType.EndValue;
            else if (Maths.IsDigitsOnly(c) || c == '.')
                return CurveParseMarkType.Number;
            else
                return CurveParseMarkType.None;
        }

        /// <summary>
        /// 消除st到ed之间的数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string RemoveDigits(string str, int stIndex = 0, int edIndex = 0)
        {
            // An edIndex of 0 means the end of str, so the defaults cover the whole string.
            // Characters Maths.IsDigitsOnly accepts are skipped and the rest are copied through
            // temp. The result is returned as a fresh string, because temp is reused.
            if (temp == null)
                temp = new MString(64);

            temp.Clear();
            for (int i = stIndex, length = edIndex == 0 ? str.Length : edIndex; i < length; i++)
            {
                if (Maths.IsDigitsOnly(str[i]))
                    continue;
                else
                    temp.Append(str[i]);
            }
            return temp.ToString();
        }

        public enum JsonReadableType
        {
            Normal, DonotNextLineInStartBracket
        }

        public static string MakeJsonReadable(string json, JsonReadableType type = JsonReadableType.Normal)
        {
            // Works character by character with no notion of quoted strings, so brackets and
            // commas inside string values are broken and indented too. In Normal mode "{a:[1,2]}"
            // becomes "{", then "a:" at one tab, "[" on a new line at one tab, "1," and "2" at two
            // tabs, "]" at one tab and "}" at none. DonotNextLineInStartBracket puts a space
            // before an inner opening bracket instead of a new line.
            var chars = json.ToCharArray();
            var sb = new StringBuilder();
            int nested = 0;
            for (int i = 0, length = chars.Length; i < length; i++)
            {
                char c = chars[i];
                switch (c)
                {
                    case '{':
                    case '[':
                        // The first character gets no leading newline, so the output never starts
                        // with a blank line.
                        if (i != 0)
                        {
                            if (type == JsonReadableType.Normal)
                            {
                                sb.Append('\n');
                                AddDepth(sb, nested);
                            }
                            else
                            {
                                sb.Append(' ');
                            }
                        }
                        sb.Append(c);
                        sb.Append('\n');
                        nested++;
                        AddDepth(sb, nested);
                        break;

                    case '}':
                    case ']':
                        sb.Append('\n');
                        // Depth drops before indenting so a closing bracket lines up with its
                        // opener. Extra closers can take nested below zero, where AddDepth adds no
                        // tabs.
                        nested--;
                        AddDepth(sb, nested);
                        sb.Append(c);
                        break;

                    case ',':
                        sb.Append(c);
                        sb.Append('\n');
                        AddDepth(sb, nested);
                        break;

                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }
        private static void AddDepth(StringBuilder sb, int depth)
        {
            for (int i = 0; i < depth; i++)
            {
                sb.Append('\t');
            }
        }
        #endregion
        #endregion
    }
}
