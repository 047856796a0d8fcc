/*
 * Implements an Ace cursor as a private, collapsed UI Automation range that moves independently of
 * the element's own caret. Among the moves only MoveToPriorCharacter changes position, and among
 * the reads only GetCharacter returns content, flattened as a bare Text node; the others return
 * false or null, and the two line-fragment reads raise E_NOTIMPL. Both methods first check whether
 * the cursor sits after the document's last character, because no character follows it there to
 * expand to.
 */
using AceContent;
using Interop.Ace;
using Interop.UIAutomation;
using System;
using System.Runtime.InteropServices;
using UIAExtensions;

namespace EdgeEdit
{
    public class Cursor : IAceCursor, IAcePosition
    {
        /// <summary>
        /// Always a degenerate range, cloned from the caller's range so later moves never alter
        /// that range.
        /// </summary>
        private IUIAutomationTextRange3 m_range = null;

        public Cursor(IUIAutomationTextRange3 range)
        {
            if (range == null)
            {
                throw new ArgumentNullException("Range can't be null");
            }

            m_range = range.CloneOrThrow();
            // Collapsing onto the range's own end turns any span into a point: a selected word
            // becomes the position just after it.
            m_range.MoveStartToEnd(m_range);
        }

        public bool IsWithinFocusElementRange()
        {
            return true;
        }
        public IAceCursor CreateSecondaryCursor()
        {
            return null;
        }

        public bool MoveToNextCharacter() { return false; }
        /// <summary>
        /// At document end the start steps back one character and the end collapses onto it;
        /// elsewhere PriorCharacter moves the range. Both branches return true.
        /// </summary>
        public bool MoveToPriorCharacter()
        {
            if (IsOnePastLastCharOfDocument(m_range))
            {
                m_range.MoveEndpointByUnit(TextPatternRangeEndpoint.TextPatternRangeEndpoint_Start, TextUnit.TextUnit_Character, -1);
                m_range.MoveEndToStart(m_range);
            }
            else
            {
                m_range.PriorCharacter();
            }
            return true;
        }
        public bool MoveToNextWord() { return false; }
        public bool MoveToPriorWord() { return false; }
        public bool MoveToNextLine() { return false; }
        public bool MoveToPriorLine() { return false; }
        public bool MoveToBeginningOfLine() { return false; }
        public bool MoveToEndOfLine() { return false; }
        public bool MoveToNextSentence() { return false; }
        public bool MoveToPriorSentence() { return false; }
        public bool MoveToNextParagraph() { return false; }
        public bool MoveToPriorParagraph() { return false; }
        public bool MoveToNextPage() { return false; }
        public bool MoveToPriorPage() { return false; }
        public bool MoveToBeginningOfDocument() { return false; }
        public bool MoveToEndOfDocument() { return false; }
        public bool MoveToNextElement() { return false; }
        public bool MoveToPriorElement() { return false; }

        public byte[] GetCurrentElement()
        {
            return null;
        }

        /// <summary>
        /// Returns the character after the cursor as a Text content buffer, or null at document end
        /// or on a line feed.
        /// </summary>
        public byte[] GetCharacter()
        {
            try
            {
                if (m_range == null)
                {
                    throw new ArgumentNullException("range is not set");
                }

                IUIAutomationTextRange3 currentRange = m_range.CloneOrThrow();
                if (IsOnePastLastCharOfDocument(currentRange))
                {
                    return null;
                }

                // Only the clone is expanded, so the cursor itself stays collapsed.
                currentRange.ExpandToEnclosingUnit(TextUnit.TextUnit_Character);
                string s = currentRange.GetText();
                if (s[0] == '\n')
                {
                    return null;
                }
                return CreateAceContentBuffer(s);
            }
            catch (ArgumentNullException)
            {
                return null;
            }
        }

        public byte[] GetWord()
        {
            return null;
        }
        public byte[] GetLine()
        {
            return null;
        }

        /// <summary>
        /// An empty string gives null instead of a buffer holding empty text.
        /// </summary>
        static private byte[] CreateAceContentBuffer(string s)
        {
            if (s.IsEmpty())
            {
                return null;
            }

            Text text = new Text();
            text.Str = s;

            Content txtContent = new Content
            {
                Data = text
            };

            return txtContent.CreateFlatBuffer();
        }

        public byte[] GetSentence()
        {
            return null;
        }
        public byte[] GetParagraph()
        {
            return null;
        }
        public byte[] GetFromBeginningOfLine()
        {
            // 0x80004001 is E_NOTIMPL; ThrowExceptionForHR always throws for it, so the return
            // below is never reached.
            Marshal.ThrowExceptionForHR(unchecked((int)0x80004001));
            return null;
        }
        public byte[] GetToEndOfLine()
        {
            Marshal.ThrowExceptionForHR(unchecked((int)0x80004001));
            return null;
        }
        public byte[] GetTextProperties() { return null; }
        public bool MoveToPoint(ref tagPOINT pt) { return false; }

        // Private

        private bool IsOnePastLastCharOfDocument(IUIAutomationTextRange3 range)
        {
            // Probes by collapsing a clone to its end and extending it one character; empty text
            // means nothing follows, as with the cursor after the 'b' of 'ab'.
            IUIAutomationTextRange3 nextRange = range.CloneOrThrow();
            nextRange.MoveStartToEnd(nextRange);
            nextRange.MoveEndpointByUnit(TextPatternRangeEndpoint.TextPatternRangeEndpoint_End, TextUnit.TextUnit_Character, 1);

            return nextRange.GetText().Length == 0;
        }

        private string GetText(TextUnit textUnit)
        {
            try
            {
                if (m_range == null)
                {
                    throw new ArgumentNullException("M_RANGE is not set");
                }

                IUIAutomationTextRange3 currentRange = m_range.CloneOrThrow();
                currentRange.ExpandToEnclosingUnit(textUnit);

                return currentRange.GetText();
            }
            catch (ArgumentNullException)
            {
                return null;
            }
        }
    }
}
