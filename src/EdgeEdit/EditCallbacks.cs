/*
 * Connects Ace edit callbacks to UI Automation events on one element. Selection changes become
 * PositionChanged calls, but only while the first selection is a caret, and text changes become
 * TextChanged calls. SetEditCallbacks registers both handlers through a CUIAutomation client owned
 * by this object. RemoveEditCallbacks clears their callback references and then unregisters them
 * through that same client. The element and pattern come from PositionBase, and Selection,
 * SelectionCallbacksSetup and Position derive from this class, so a Position carries these
 * registrations too.
 */
using Interop.Ace;
using Interop.UIAutomation;
using System;
using System.Runtime.InteropServices;
using UIAExtensions;

namespace EdgeEdit
{
    public class EditCallbacksSetup : PositionBase, IAceEditCallbacksSetup
    {
        /// <summary>
        /// Each instance creates its own automation client; handlers added through it are removed
        /// through it.
        /// </summary>
        private CUIAutomation m_UIA = new CUIAutomation();
        private UIATextSelectionEventHandler m_selectionEventHandler = null;
        private UIATextChangedEventHandler m_changeEventHandler = null;

        public EditCallbacksSetup(IUIAutomationTextPattern pattern, IUIAutomationElement element)
            : base(pattern, element)
        {
        }

        public void SetEditCallbacks(IAceEditCallbacks editCallbacks)
        {
            if (editCallbacks == null)
            {
                // 0x80070057 is E_INVALIDARG, so a null callbacks object reaches the COM caller as
                // an invalid-argument error.
                Marshal.ThrowExceptionForHR(unchecked((int)0x80070057));
            }

            // Ace shouldn't set the callbacks twice without removing them inbetween.
            // If it does try to register the same callback we should return without doing anything.
            // We need to accept callbacks being registered if all callbacks aren't registered,
            // therefore we only check if one callback is already registered.
            if (m_selectionEventHandler != null)
            {
                return;
            }

            if (m_changeEventHandler != null)
            {
                return;
            }

            // Any failure while registering is swallowed, so the call returns normally even if a
            // handler was not added.
            try
            {
                m_selectionEventHandler = new UIATextSelectionEventHandler(editCallbacks, m_textPattern);
                m_UIA.AddAutomationEventHandler(
                    UIA_EventId.UIA_Text_TextSelectionChangedEventId, m_element,
                    TreeScope.TreeScope_Element, null, m_selectionEventHandler);

                m_changeEventHandler = new UIATextChangedEventHandler(editCallbacks, m_textPattern);
                m_UIA.AddAutomationEventHandler(
                    UIA_EventId.UIA_Text_TextChangedEventId, m_element,
                    TreeScope.TreeScope_Element, null, m_changeEventHandler);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears callback references first, so events delivered during or after removal find no
        /// callbacks and return. It then unregisters both handlers and resets the fields so
        /// SetEditCallbacks can register again.
        /// </summary>
        public void RemoveEditCallbacks()
        {
            if(m_selectionEventHandler != null)
            {
                m_selectionEventHandler.ReleaseCallbacks();
            }

            if(m_changeEventHandler != null)
            {
                m_changeEventHandler.ReleaseCallbacks();
            }

            if (m_element != null)
            {
                m_UIA.RemoveAutomationEventHandler(
                    UIA_EventId.UIA_Text_TextSelectionChangedEventId, m_element, m_selectionEventHandler);

                m_UIA.RemoveAutomationEventHandler(
                    UIA_EventId.UIA_Text_TextChangedEventId, m_element, m_changeEventHandler);
            }

            m_selectionEventHandler = null;
            m_changeEventHandler = null;
        }

        /// <summary>
        /// Forwards selection changes as PositionChanged, holding the callbacks and pattern until
        /// ReleaseCallbacks clears them.
        /// </summary>
        internal class UIATextSelectionEventHandler : IUIAutomationEventHandler
        {
            private IAceEditCallbacks m_editCallbacks;
            private IUIAutomationTextPattern m_pattern;

            /// <summary>
            /// Returns null instead of throwing when the pattern was released, the selection is
            /// missing or it holds no ranges.
            /// </summary>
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

            public UIATextSelectionEventHandler(IAceEditCallbacks editCallbacks, IUIAutomationTextPattern pattern)
            {
                if (editCallbacks == null)
                {
                    throw new Exception("editCallbacks are null");
                }

                if (pattern == null)
                {
                    throw new ArgumentNullException("pattern cannot be null");
                }

                m_editCallbacks = editCallbacks;
                m_pattern = pattern;
            }

            public void ReleaseCallbacks()
            {
                m_editCallbacks = null;
                m_pattern = null;
            }

            /// <summary>
            /// Exceptions from UI Automation or from the callback are swallowed, so none escapes
            /// the handler.
            /// </summary>
            public void HandleAutomationEvent(IUIAutomationElement sender, int eventID)
            {
                try
                {
                    // Null after ReleaseCallbacks, so late events are dropped.
                    if (m_editCallbacks == null)
                    {
                        return;
                    }

                    IUIAutomationTextRange3 currentSelection = GetFirstSelectedRange();
                    if (currentSelection == null)
                    {
                        return;
                    }

                    // Since we can only set document range as current selection, ignore all selections that aren't degenerate.
                    if (!currentSelection.IsDegenerate())
                    {
                        return;
                    }

                    m_editCallbacks.PositionChanged();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Forwards every text change on the element as TextChanged without inspecting what
        /// changed; the stored pattern is not read.
        /// </summary>
        internal class UIATextChangedEventHandler : IUIAutomationEventHandler
        {
            private IAceEditCallbacks m_editCallbacks;
            private IUIAutomationTextPattern m_pattern;

            public UIATextChangedEventHandler(IAceEditCallbacks editCallbacks, IUIAutomationTextPattern pattern)
            {
                if (editCallbacks == null)
                {
                    throw new Exception("editCallbacks are null");
                }

                if (pattern == null)
                {
                    throw new ArgumentNullException("pattern cannot be null");
                }

                m_editCallbacks = editCallbacks;
                m_pattern = pattern;
            }

            public void ReleaseCallbacks()
            {
                m_editCallbacks = null;
                m_pattern = null;
            }

            public void HandleAutomationEvent(IUIAutomationElement sender, int eventID)
            {
                try
                {
                    if (m_editCallbacks == null)
                    {
                        return;
                    }

                    m_editCallbacks.TextChanged();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
