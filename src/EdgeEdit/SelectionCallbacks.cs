/*
 * Turns UI Automation selection changes on one element into Ace SelectedEvent and DeselectedEvent
 * calls, carrying only the text added to or removed from the selection. SetSelectionCallbacks
 * registers one TextSelectionEventHandler through this object's own CUIAutomation client, and
 * RemoveSelectionCallbacks releases and unregisters it. The handler remembers the previous
 * selection text and compares it with the first selected range on each event. A longer selection
 * reports the gained text, a shorter one the lost text, and a collapse to a caret reports the
 * whole previous selection as deselected.
 */
using Interop.Ace;
using Interop.UIAutomation;
using System;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using UIAExtensions;


namespace EdgeEdit
{
    public class SelectionCallbacksSetup : Selection, IAceSelectionCallbacksSetup
    {
        private CUIAutomation m_UIA = new CUIAutomation();
        private TextSelectionEventHandler m_eventHandler = null;

        public SelectionCallbacksSetup(IUIAutomationTextPattern pattern, IUIAutomationElement element)
            : base(pattern, element)
        {
        }

        public void SetSelectionCallbacks(IAceSelectionCallbacks selectionCallbacks)
        {
            if (selectionCallbacks == null)
            {
                // 0x80070057 is E_INVALIDARG, returned to the COM caller for a null callbacks
                // object.
                Marshal.ThrowExceptionForHR(unchecked((int)0x80070057));
            }

            // Ace shouldn't set the callbacks twice without removing them inbetween.
            // If it does try to register the same callback we should return without doing anything.
            if (m_eventHandler != null)
            {
                return;
            }

            // Registration errors are swallowed and not reported to the caller.
            try
            {
                m_eventHandler = new TextSelectionEventHandler(selectionCallbacks, m_textPattern);
                m_UIA.AddAutomationEventHandler(
                    UIA_EventId.UIA_Text_TextSelectionChangedEventId, m_element,
                    TreeScope.TreeScope_Element, null, m_eventHandler);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Does nothing when no handler is registered. Otherwise it drops the callback references
        /// before unregistering, so events delivered during removal are ignored.
        /// </summary>
        public void RemoveSelectionCallbacks()
        {
            if (m_eventHandler == null)
            {
                return;
            }

            m_eventHandler.ReleaseCallbacks();
            m_UIA.RemoveAutomationEventHandler(UIA_EventId.UIA_Text_TextSelectionChangedEventId, m_element, m_eventHandler);
            m_eventHandler = null;
        }

        internal class TextSelectionEventHandler : IUIAutomationEventHandler
        {
            private IAceSelectionCallbacks m_selectionCallbacks;
            private IUIAutomationTextPattern m_pattern;

            private IUIAutomationTextRange3 GetFirstSelectedRange()
            {
                if (m_pattern == null)
                {
                    return null;
                }

                IUIAutomationTextRangeArray ranges = m_pattern.GetSelection();
                if (ranges == null)
                {
                    return null;
                }

                if (ranges.Length == 0)
                {
                    return null;
                }

                return ranges.GetElement(0) as IUIAutomationTextRange3;
            }

            /// <summary>
            /// Text of the last non-caret selection; it is empty before the first event and after a
            /// collapse to a caret.
            /// </summary>
            private string m_prevSelection = "";

            public TextSelectionEventHandler(IAceSelectionCallbacks selectionCallbacks, IUIAutomationTextPattern pattern)
            {
                if (selectionCallbacks == null)
                {
                    throw new ArgumentNullException("selectionCallbacks are null");
                }

                if (pattern == null)
                {
                    throw new ArgumentNullException("pattern cannot be null");
                }

                m_selectionCallbacks = selectionCallbacks;
                m_pattern = pattern;
            }

            public void ReleaseCallbacks()
            {
                m_selectionCallbacks = null;
                m_pattern = null;
            }

            /// <summary>
            /// Removes the first literal occurrence of the old selection from the new one: old
            /// 'hel' and new 'hello' give 'lo'. If the old text is not found, the whole new
            /// selection is returned.
            /// </summary>
            private string GetNewlySelectedText(string oldSelection, string newSelection)
            {
                // This calculation is made because newSelection may contain some text that isn't considered returned from "GetText"
                if (oldSelection.IsEmpty())
                {
                    return newSelection;
                }

                Regex rg = new Regex(Regex.Escape(oldSelection));
                return rg.Replace(newSelection, "", 1);
            }

            /// <summary>
            /// Mirrors GetNewlySelectedText: old 'hello' and new 'he' give 'llo'.
            /// </summary>
            private string GetUnselectedText(string oldSelection, string newSelection)
            {
                // This calculation is made because newSelection may contain some text that isn't considered returned from "GetText"
                if (newSelection.IsEmpty())
                {
                    return oldSelection;
                }

                Regex rg = new Regex(Regex.Escape(newSelection));
                return rg.Replace(oldSelection, "", 1);
            }

            public void HandleAutomationEvent(IUIAutomationElement sender, int eventID)
            {
                try
                {
                    if (m_selectionCallbacks == null)
                    {
                        return;
                    }

                    IUIAutomationTextRange3 firstRange = GetFirstSelectedRange();
                    if (firstRange == null)
                    {
                        return;
                    }

                    // A degenerate first range means the selection shrank to a caret.
                    if (firstRange.IsDegenerate())
                    {
                        if (!m_prevSelection.IsEmpty()) // Selection collapsed to a caret
                        {
                            string unSelectedText = m_prevSelection;
                            m_selectionCallbacks.DeselectedEvent(ref unSelectedText);
                        }

                        m_prevSelection = "";
                        return;
                    }

                    string text = firstRange.GetText();

                    // Only length decides the direction, so a new selection of equal length raises
                    // no event but still replaces the stored text.
                    if (text.Length > m_prevSelection.Length) // Item selected
                    {
                        string selectedText = GetNewlySelectedText(m_prevSelection, text);
                        m_selectionCallbacks.SelectedEvent(ref selectedText);
                    }
                    else if (text.Length < m_prevSelection.Length) // Item unselected
                    {
                        string unSelectedText = GetUnselectedText(m_prevSelection, text);
                        m_selectionCallbacks.DeselectedEvent(ref unSelectedText);
                    }

                    m_prevSelection = text;
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
