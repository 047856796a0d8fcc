/*
 * Holds the text pattern and element shared by the Selection, callback and Position classes built
 * on it. A null for either throws ArgumentNullException at construction, so derived code reads
 * both without null checks.
 */
using Interop.Ace;
using Interop.UIAutomation;
using System;

namespace EdgeEdit
{
    public class PositionBase
    {
        protected IUIAutomationElement m_element;
        protected readonly IUIAutomationTextPattern m_textPattern;

        public PositionBase(IUIAutomationTextPattern textPattern, IUIAutomationElement element)
        {
            if (textPattern == null)
            {
                throw new ArgumentNullException("textPattern parameter cannot be null");
            }

            if (element == null)
            {
                throw new ArgumentNullException("element parameter cannot be null");
            }

            m_textPattern = textPattern;
            m_element = element;
        }
    }
}
