using System;
using System.Linq;
using System.Text;

namespace Global.Helpers
{
    /*
    Поддерживается только такой вид:
    <td>Текст 1</td>
    <tr><td>Текст 2</td><td>Текст 3</td></tr>
    Тоесть тэг <td> может содержать только текст и не содержать внутри себя других тэгов.
        
    Беглый однопроходный парсер. 
    квадратные скобки - не наделяются ни особым смыслом, ни способом их экранирования, 
    круглые скобки завернуть в круглые - вроде парсятся, но непонятно к чему применять, не особо разобрался.  
    */
    public class HtmlTagFilter
    {
        #region private constants

        /// <summary>
        /// Sentinel returned by _readElement for a closing tag of a kept self-closing tag; it cannot
        /// clash with real output only while no such text is produced.
        /// </summary>
        private const string CLOSING_TAG_MARK = "_!d4Rt)-1Nu";

        #endregion

        #region public constants

        public static string[] DefaultTags = new[]
        {
            "input", "select", "multiselect", "textarea",
            "body", "form", "a", "img",
            "button", "div", "label", "font",
            "frame", "iframe", "span", "p",
        };

        #endregion

        #region private fields

        private char[] _opers = new[] {'<'};
        private char[] _ends = new[] {' ', '>'};
        private string[] _tags;

        #endregion

        #region private static fields

        private static string[] notBorderTags = new[] {"input", "img", "frame", "link", "meta", "param"};

        #endregion

        #region public methods

        /// <summary>
        /// Filter is a semicolon list of tag names, case-insensitive, e.g. "td; tr". Each kept
        /// element is written on its own line; text outside kept tags is dropped.
        /// </summary>
        public string TagFilter(string filter, string source)
        {
            _tags = filter.ToLower().Split(';').Select(s => s.Trim()).ToArray();
            StringBuilder result = new StringBuilder();
            int position = 0;
            int lastEnd = 0;
            while (position < source.Length)
            {
                if (_opers.Contains(Char.ToLower(source[position])))
                {
                    // Advances position past the parsed tag, so the loop never re-reads it.
                    string element = _readElement(source, ref position);
                    // A closing tag met before any kept element has no line to join and is dropped.
                    if (element != null && (element != CLOSING_TAG_MARK || result.Length > 0))
                    {
                        if (element == CLOSING_TAG_MARK)
                        {
                            // Replaces the last emitted line with the raw source since the
                            // previous emit, so a self-closing kept tag also gets its later
                            // closing tag; lastEnd + 1 skips the character at the previous end
                            // position, and an unterminated closing tag runs to the source's end.
                            element = source.Substring(lastEnd + 1, Math.Min(position, source.Length - 1) - lastEnd);
                            result.Remove(result.Length - Environment.NewLine.Length, Environment.NewLine.Length);
                        }
                        lastEnd = position;
                        result.AppendLine(element);
                    }
                }
                else
                {
                    position++;
                }
            }
            return result.ToString();
        }
        
        #endregion

        #region private methods
        
        /// <summary>
        /// Called at a '&lt;'; returns the kept tag with its content up to the matching close, null
        /// for a dropped tag, or CLOSING_TAG_MARK.
        /// </summary>
        private string _readElement(string input, ref int index)
        {
            string tag = _getTag(input, ref index);

            if (!_tags.Contains(tag.ToLower()))
            {
                //(?)внутри парсера, есть ф-я которая целиком ищет текст или 
                //нужный ей тэг и нихера больше не смотрит на соблюдемый он или нет.
                //(?)из за такого подхода с закрывающими тэгами вообще непонятно чего, пришлось отдельно ловить
                //(?)методом тыка (и без понимания как оно работает в нормально варианте), определил что:
                //Для удаляемых тэгов(не попавших в фильтр), но стоящих между собой в исходной строке, находится нормально только первый закрывающий тэг.
                //тоесть для <div><div><body>blablabla</body>du dren</div>dudu</div>
                //(пример детекшена только первый и пришлось костылить), не знаю как с ним быть в такой вложенности.
                if (tag.StartsWith("/", StringComparison.OrdinalIgnoreCase)
                    && _tags.Contains(tag.Substring(1).ToLower())
                    && notBorderTags.Contains(tag.Substring(1).ToLower())
                )
                {
                    return CLOSING_TAG_MARK;
                }

                return null;
            }
            StringBuilder result = new StringBuilder();
            result.Append('<');
            result.Append(tag);

            // Nesting depth of the same tag name; opening again adds one, the matching closing tag
            // subtracts one.
            int depth = 1; // счетчик тэгов. индикатор стрелзания закрывающего тэга

            while (depth != 0 && index < input.Length)
            {
                if (_opers.Contains(Char.ToLower(input[index])))
                {
                    result.Append(input[index]);
                    string innerTag = _getTag(input, ref index); //ищем тэг
                    result.Append(innerTag);
                    if (innerTag.Equals(tag, StringComparison.OrdinalIgnoreCase))
                    {
                        depth++;
                    }
                    else
                    {
                        if ((innerTag.StartsWith("/")) && innerTag.Equals("/" + tag, StringComparison.OrdinalIgnoreCase))
                        {
                            depth--;
                        }
                    }
                }
                else
                {
                    // Tags such as input or img end at their first '>', with no closing tag
                    // expected. index is not advanced here because the loop exits.
                    if (notBorderTags.Contains(tag.ToLower()) && input[index] == '>')
                    {
                        //закрытие тэга по умолчанию
                        depth = 0;
                    }
                    else
                    {
                        result.Append(input[index++]);
                    }
                }
                
            }
            // А есть ли закрывающий тэг?
            if (depth == 0)
            {
                result.Append(">");
            }
            return result.ToString();
        }

        /// <summary>
        /// Reads the tag name after '&lt;' and leading spaces up to a space or '&gt;', leaving
        /// index on that stop character. Attributes after the name stay for the caller to copy.
        /// </summary>
        private string _getTag(string input, ref int index)
        {
            StringBuilder result = new StringBuilder();
            if (_opers.Contains(Char.ToLower(input[index])))
            {
                index++;
            }
            while (index < input.Length && input[index] == ' ')
            {
                index++;
            }
            while (index < input.Length && !_ends.Contains(Char.ToLower(input[index])))
            {
                result.Append(input[index]);
                index++;
            }
            return result.ToString();
        }
        #endregion
    }
}
