// Stand-in for an edit field in the Edge browser as Windows UI Automation presents it: its element,
// its text pattern and its text ranges, which exist only on Windows. The field holds its text and
// selection, and raises UIA's text and selection events through CUIAutomation. Members that no job
// calls throw NotImplementedException.
using System;

namespace Interop.UIAutomation
{
    public class EditField : IUIAutomationElement, IUIAutomationTextPattern
    {
        private string m_text = "";
        private int m_selectionStart = 0;
        private int m_selectionEnd = 0;

        public IUIAutomationElement Element { get { return this; } }
        public IUIAutomationTextPattern TextPattern { get { return this; } }
        public bool IsPassword { get; set; }

        public void SetText(string text)
        {
            m_text = text;
            m_selectionStart = Math.Min(m_selectionStart, text.Length);
            m_selectionEnd = Math.Min(m_selectionEnd, text.Length);
            CUIAutomation.RaiseAutomationEvent(UIA_EventId.UIA_Text_TextChangedEventId, this);
        }

        // Equal offsets put the caret there with nothing selected; like an HTML field, offsets past the text end there.
        public void Select(int start, int end)
        {
            m_selectionStart = Math.Clamp(start, 0, m_text.Length);
            m_selectionEnd = Math.Clamp(end, 0, m_text.Length);
            CUIAutomation.RaiseAutomationEvent(UIA_EventId.UIA_Text_TextSelectionChangedEventId, this);
        }

        // The unit that holds position; at the end of the text, the last one.
        private (int Start, int End) GetUnit(int position, TextUnit unit)
        {
            switch (unit)
            {
                case TextUnit.TextUnit_Character:
                    return (position, Math.Min(position + 1, m_text.Length));
                case TextUnit.TextUnit_Word:
                    int start = position;
                    while (start > 0 && !(start < m_text.Length && char.IsWhiteSpace(m_text[start - 1]) && !char.IsWhiteSpace(m_text[start])))
                    {
                        start--;
                    }
                    int end = start;
                    while (end < m_text.Length && !char.IsWhiteSpace(m_text[end]))
                    {
                        end++;
                    }
                    while (end < m_text.Length && char.IsWhiteSpace(m_text[end]))
                    {
                        end++;
                    }
                    return (start, end);
                case TextUnit.TextUnit_Line:
                // Lines here end only at '\n', so a line and a paragraph are the same span. In a
                // rendered browser field, lines also break where the text wraps.
                case TextUnit.TextUnit_Paragraph:
                    int lineBreak = m_text.IndexOf('\n', position);
                    return (position == 0 ? 0 : m_text.LastIndexOf('\n', position - 1) + 1, lineBreak < 0 ? m_text.Length : lineBreak + 1);
                default:
                    return (0, m_text.Length);
            }
        }

        // Moves position to the start of the next or prior unit, count times at most; returns the units moved, signed.
        private int MoveByUnits(ref int position, TextUnit unit, int count)
        {
            int moved = 0;
            for (; moved < Math.Abs(count); moved++)
            {
                (int start, int end) = GetUnit(position, unit);
                int next = count > 0 ? end : start < position ? start : position > 0 ? GetUnit(position - 1, unit).Start : position;
                if (next == position)
                {
                    break;
                }
                position = next;
            }
            return count < 0 ? -moved : moved;
        }

        // IUIAutomationTextPattern

        public IUIAutomationTextRangeArray GetSelection()
        {
            return new RangeArray(new Range(this, m_selectionStart, m_selectionEnd));
        }

        public IUIAutomationTextRange DocumentRange { get { return new Range(this, 0, m_text.Length); } }

        public IUIAutomationTextRange RangeFromChild(IUIAutomationElement child) { throw new NotImplementedException(); }
        public void _VtblGap1_1() { throw new NotImplementedException(); }

        // IUIAutomationElement

        public int CurrentIsPassword { get { return IsPassword ? 1 : 0; } }

        public void SetFocus() { throw new NotImplementedException(); }
        public Array GetRuntimeId() { throw new NotImplementedException(); }
        public void _VtblGap1_4() { throw new NotImplementedException(); }
        public IUIAutomationElement BuildUpdatedCache(IUIAutomationCacheRequest cacheRequest) { throw new NotImplementedException(); }
        public dynamic GetCurrentPropertyValue(int propertyId) { throw new NotImplementedException(); }
        public void _VtblGap2_1() { throw new NotImplementedException(); }
        public dynamic GetCachedPropertyValue(int propertyId) { throw new NotImplementedException(); }
        public void _VtblGap3_3() { throw new NotImplementedException(); }
        public object GetCurrentPattern(int patternId) { throw new NotImplementedException(); }
        public object GetCachedPattern(int patternId) { throw new NotImplementedException(); }
        public IUIAutomationElement GetCachedParent() { throw new NotImplementedException(); }
        public IUIAutomationElementArray GetCachedChildren() { throw new NotImplementedException(); }
        public void _VtblGap4_2() { throw new NotImplementedException(); }
        public string CurrentLocalizedControlType { get { throw new NotImplementedException(); } }
        public string CurrentName { get { throw new NotImplementedException(); } }
        public void _VtblGap5_11() { throw new NotImplementedException(); }
        public void _VtblGap6_18() { throw new NotImplementedException(); }
        public string CachedLocalizedControlType { get { throw new NotImplementedException(); } }
        public string CachedName { get { throw new NotImplementedException(); } }

        private class RangeArray : IUIAutomationTextRangeArray
        {
            private readonly IUIAutomationTextRange[] m_ranges;

            public RangeArray(params IUIAutomationTextRange[] ranges)
            {
                m_ranges = ranges;
            }

            public int Length { get { return m_ranges.Length; } }

            public IUIAutomationTextRange GetElement(int index)
            {
                return m_ranges[index];
            }
        }

        // Two offsets into the field's current text.
        private class Range : IUIAutomationTextRange3
        {
            private readonly EditField m_field;
            private int m_start;
            private int m_end;

            public Range(EditField field, int start, int end)
            {
                m_field = field;
                m_start = start;
                m_end = end;
            }

            private int GetEndpoint(TextPatternRangeEndpoint endpoint)
            {
                return endpoint == TextPatternRangeEndpoint.TextPatternRangeEndpoint_Start ? m_start : m_end;
            }

            // An endpoint moved past the other one takes it along.
            private void SetEndpoint(TextPatternRangeEndpoint endpoint, int position)
            {
                if (endpoint == TextPatternRangeEndpoint.TextPatternRangeEndpoint_Start)
                {
                    m_start = position;
                    m_end = Math.Max(m_end, position);
                }
                else
                {
                    m_end = position;
                    m_start = Math.Min(m_start, position);
                }
            }

            public IUIAutomationTextRange Clone()
            {
                return new Range(m_field, m_start, m_end);
            }

            public int CompareEndpoints(TextPatternRangeEndpoint srcEndPoint, IUIAutomationTextRange range, TextPatternRangeEndpoint targetEndPoint)
            {
                return GetEndpoint(srcEndPoint) - ((Range)range).GetEndpoint(targetEndPoint);
            }

            public void ExpandToEnclosingUnit(TextUnit unit)
            {
                (m_start, m_end) = m_field.GetUnit(m_start, unit);
            }

            public string GetText(int maxLength)
            {
                string text = m_field.m_text.Substring(m_start, m_end - m_start);
                return maxLength < 0 || maxLength >= text.Length ? text : text.Substring(0, maxLength);
            }

            public int Move(TextUnit unit, int count)
            {
                bool degenerate = m_start == m_end;
                int position = m_start;
                int moved = m_field.MoveByUnits(ref position, unit, count);
                m_start = m_end = position;
                if (!degenerate)
                {
                    ExpandToEnclosingUnit(unit);
                }
                return moved;
            }

            public int MoveEndpointByUnit(TextPatternRangeEndpoint endpoint, TextUnit unit, int count)
            {
                int position = GetEndpoint(endpoint);
                int moved = m_field.MoveByUnits(ref position, unit, count);
                SetEndpoint(endpoint, position);
                return moved;
            }

            public void MoveEndpointByRange(TextPatternRangeEndpoint srcEndPoint, IUIAutomationTextRange range, TextPatternRangeEndpoint targetEndPoint)
            {
                SetEndpoint(srcEndPoint, ((Range)range).GetEndpoint(targetEndPoint));
            }

            // Nothing is rendered here.
            public Array GetBoundingRectangles()
            {
                // Returns an empty array, whereas UI Automation returns four numbers for each
                // on-screen rectangle the range covers.
                return new double[0];
            }

            /// <summary>
            /// The empty body scrolls nothing, unlike UI Automation, where this call scrolls the
            /// field so the range becomes visible.
            /// </summary>
            public void ScrollIntoView(int alignToTop)
            {
            }

            public void _VtblGap1_2() { throw new NotImplementedException(); }
            public void _VtblGap2_2() { throw new NotImplementedException(); }
            public object GetAttributeValue(int attr) { throw new NotImplementedException(); }
            public void _VtblGap3_1() { throw new NotImplementedException(); }
            public void _VtblGap4_1() { throw new NotImplementedException(); }
            public void _VtblGap5_3() { throw new NotImplementedException(); }
            public IUIAutomationElementArray GetChildren() { throw new NotImplementedException(); }
            public void _VtblGap2_4() { throw new NotImplementedException(); }
            public IUIAutomationElement GetEnclosingElement() { throw new NotImplementedException(); }
            public void _VtblGap3_2() { throw new NotImplementedException(); }
            public void _VtblGap4_7() { throw new NotImplementedException(); }
            public IUIAutomationElement GetEnclosingElementBuildCache(IUIAutomationCacheRequest cacheRequest) { throw new NotImplementedException(); }
            public IUIAutomationElementArray GetChildrenBuildCache(IUIAutomationCacheRequest cacheRequest) { throw new NotImplementedException(); }
            public Array GetAttributeValues(int[] attributeIds, int attributeIdCount) { throw new NotImplementedException(); }
        }
    }
}
