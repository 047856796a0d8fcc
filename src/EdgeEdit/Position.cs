/*
 * Answers Ace's caret queries for an edit element by reading the current selection from the text
 * pattern. GetCaretRange collapses the first selected range to its start, or falls back to the
 * document start when nothing is selected. Character, word, line and paragraph reads clone that
 * range, expand the clone to the unit and hand both to ContentGenerator, which marks where the
 * caret falls inside the text. Through its base classes the same object also serves selected text
 * and both callback registrations.
 */
using AceContent;
using Interop.Ace;
using Interop.UIAutomation;
using System;
using System.Runtime.InteropServices;
using UIAExtensions;

namespace EdgeEdit
{
    public class Position : SelectionCallbacksSetup, IAcePosition
    {
        public Position(IUIAutomationTextPattern textPattern, IUIAutomationElement element) : base(textPattern, element)
        {
        }

        public IAceCursor CreateSecondaryCursor()
        {
            // The caret range is already collapsed, and Cursor clones it, so the new cursor moves
            // without touching the selection.
            IUIAutomationTextRange3 caretRange = GetCaretRange();
            caretRange.MoveStartToEnd(caretRange);
            return new Cursor(caretRange);
        }

        public byte[] GetCharacter()
        {
            try
            {
                IUIAutomationTextRange3 caretRange = GetCaretRange();
                if(caretRange == null)
                {
                    throw new ArgumentNullException("caretRange is not set");
                }

                // After the last character there is nothing to expand to, so no buffer is
                // returned.
                if (IsOnePastLastCharOfDocument(caretRange))
                {
                    return null;
                }
                
                IUIAutomationTextRange3 currentCharRange = caretRange.CloneOrThrow();
                currentCharRange.ExpandToEnclosingUnit(TextUnit.TextUnit_Character);
                // A line feed is not reported as text: passing a null range makes ContentGenerator
                // return a buffer holding only the Caret.
                if (currentCharRange.GetText()[0] == '\n')
                {
                    return ContentGenerator.CreateAceContentBuffer(m_element, null, caretRange);
                }

                // The character range starts at the caret, so the buffer reads Edit with children
                // [Caret, character].
                return ContentGenerator.CreateAceContentBuffer(m_element, currentCharRange, caretRange);
            }
            catch (ArgumentNullException)
            {
                return null;
            }
        }

        public byte[] GetWord()
        {
            return GetText(TextUnit.TextUnit_Word);
        }

        public byte[] GetLine()
        {
            return GetText(TextUnit.TextUnit_Line);
        }

        public byte[] GetCurrentElement()
        {
            return null;
        }
        public byte[] GetSentence()
        {
            return null;
        }
        public byte[] GetParagraph()
        {
            return GetText(TextUnit.TextUnit_Paragraph);
        }
        public byte[] GetFromBeginningOfLine()
        {
            // 0x80004001 is E_NOTIMPL, raised by both line-fragment reads; the return is never
            // reached.
            Marshal.ThrowExceptionForHR(unchecked((int)0x80004001));
            return null;
        }
        public byte[] GetToEndOfLine()
        {
            Marshal.ThrowExceptionForHR(unchecked((int)0x80004001));
            return null;
        }
        public byte[] GetTextProperties()
        {
            return null;
        }

        public bool IsWithinFocusElementRange()
        {
            return true;
        }

        // Private Functions
        private IUIAutomationTextRange3 GetCaretRange()
        {
            if (m_textPattern == null)
            {
                return null;
            }

            // Any UI Automation failure while reading the selection becomes a null result, which
            // GetCharacter and the unit reads report as a null buffer.
            try
            {
                IUIAutomationTextRangeArray selection = m_textPattern.GetSelection();
                if (selection == null || selection.Length == 0)
                {
                    // We assume that when the document is not selected, or there is no selection, the caret is at the beginning of the document.
                    IUIAutomationTextRange3 caretRange = m_textPattern.DocumentRange as IUIAutomationTextRange3;
                    if (caretRange == null)
                    {
                        return null;
                    }

                    caretRange.MoveEndToStart(caretRange);
                    return caretRange;
                }
                else
                {
                    // Return first selectd range which is the caret range.
                    IUIAutomationTextRange3 caretRange = selection.GetElement(0) as IUIAutomationTextRange3;
                    // Because the range collapses to its start, a selection of text puts the caret
                    // at the selection's beginning.
                    caretRange.MoveEndToStart(caretRange);
                    return caretRange;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private bool IsOnePastLastCharOfDocument(IUIAutomationTextRange3 range)
        {
            // Extends a collapsed clone by one character; empty text means the range sits after
            // the last character.
            IUIAutomationTextRange3 nextRange = range.CloneOrThrow();
            nextRange.MoveStartToEnd(nextRange);
            nextRange.MoveEndpointByUnit(TextPatternRangeEndpoint.TextPatternRangeEndpoint_End, TextUnit.TextUnit_Character, 1);

            return nextRange.GetText().Length == 0;
        }

        private byte[] GetText(TextUnit textUnit)
        {
            IUIAutomationTextRange3 caretRange = GetCaretRange();
            if (caretRange == null)
            {
                return null;
            }

            IUIAutomationTextRange3 textUnitRange = caretRange.CloneOrThrow();
            // A caret after 'he' in 'hello' expands to the whole word and yields Edit with ['he',
            // Caret, 'llo'].
            textUnitRange.ExpandToEnclosingUnit(textUnit);

            return ContentGenerator.CreateAceContentBuffer(m_element, textUnitRange, caretRange);
        }
    }
}
