using System;
using Global.Helpers;
using Xunit;

namespace GlobalTests
{
    public class HtmlTagFilterTests
    {
        private static string Lines(params string[] lines)
        {
            return string.Join(Environment.NewLine, lines) + Environment.NewLine;
        }

        // Only the named elements stay, with their attributes and nested same-name elements, each on its own line.
        [Fact]
        public void TagFilter_KeepsNamedElements()
        {
            var result = new HtmlTagFilter().TagFilter("td; A; div",
                "<html><body><td>One</td><p>skip</p><a href=\"x\">Two</a><div>a<div>b</div>c</div><span><td class=\"c\">Three</td></span></body></html>");

            Assert.Equal(Lines("<td>One</td>", "<a href=\"x\">Two</a>", "<div>a<div>b</div>c</div>", "<td class=\"c\">Three</td>"), result);
        }

        // Tags without a closing tag end at their first '>'; a closing tag written after one of them is joined to its line, one before any is dropped.
        [Fact]
        public void TagFilter_EndsSelfClosingTagsAndJoinsTheirClosingTag()
        {
            var filter = new HtmlTagFilter();

            Assert.Equal(Lines("<img src=\"a\">", "<img src=\"b\">"), filter.TagFilter("img", "<p><img src=\"a\"><img src=\"b\"></p>"));
            Assert.Equal(Lines("<input name=\"q\"></input>"), filter.TagFilter("input", "<p><input name=\"q\"></input>t</p>"));
            Assert.Equal(Lines("<input name=\"q\">"), filter.TagFilter("input", "<p></input><input name=\"q\"></p>"));
        }
    }
}
