/*
 * Reports the text of the element's first selected range to Ace. It fails with a COM error when
 * nothing is selected or the selection is only a caret. It sits between EditCallbacksSetup and
 * SelectionCallbacksSetup in the inheritance chain.
 */
using Interop.Ace;
using Interop.UIAutomation;
using System;
using System.Runtime.InteropServices;
using UIAExtensions;

namespace EdgeEdit
{
    public class Selection : EditCallbacksSetup, IAceSelection
    {
        public Selection(IUIAutomationTextPattern pattern, IUIAutomationElement element)
            : base(pattern, element)
        {
        }

        /// <summary>
        /// Throws when the pattern returns no selection array; SelectedText turns that into the COM
        /// error.
        /// </summary>
        private IUIAutomationTextRange3 GetFirstSelectedRange()
        {
            IUIAutomationTextRangeArray currentSelections = m_textPattern.GetSelection();
            if (currentSelections == null)
            {
                throw new Exception("currentSelections is null");
            }

            return currentSelections.GetElement(0) as IUIAutomationTextRange3;
        }

        public string SelectedText
        {
            get
            {
                try
                {
                    IUIAutomationTextRange3 selection = GetFirstSelectedRange();

                    if (selection == null)
                    {
                        throw new ArgumentNullException("selection is null");
                    }

                    if (selection.IsDegenerate())
                    {
                        throw new Exception("Selection is degenerate");
                    }

                    return selection.GetText();
                }
                catch (Exception)
                {
                    // 0x80004005 is E_FAIL. Every failure above, including a caret-only selection,
                    // ends here, so the empty-string return is never reached.
                    Marshal.ThrowExceptionForHR(unchecked((int)0x80004005));
                }
                return "";
            }
        }
    }
}
