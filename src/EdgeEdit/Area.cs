/*
 * Exposes an editable UI Automation text element to Ace as an area. It reports the EdgeEdit
 * provider and keeps whatever browse cursor, cursor type and restriction Ace assigns. Caret
 * queries go to one Position built over the same text pattern and element.
 */
using AceContent;
using Interop.Ace;
using Interop.UIAutomation;
using System;
using UIAExtensions;

namespace EdgeEdit
{
    public class Area : IAceArea
    {
        private IUIAutomationTextPattern m_textPattern = null;
        private IUIAutomationElement m_element = null;
        private readonly Position m_position;

        public Area(IUIAutomationTextPattern textPattern, IUIAutomationElement element)
        {
            // A null argument is caught here, so construction still completes, but no Position is
            // created and CaretPosition returns null.
            try
            {
                if (textPattern == null)
                {
                    throw new ArgumentNullException("Text pattern is null");
                }

                if (element == null)
                {
                    throw new ArgumentNullException("Element is null");
                }

                m_textPattern = textPattern;
                m_element = element;
                m_position = new Position(m_textPattern, m_element);
            }
            catch (ArgumentNullException)
            {
            }
        }

        public Ace_Providers ProviderID { get { return Ace_Providers.Ace_ProviderEdgeEdit; } }
        public IAceCursor BrowseCursor { get; set; }
        public IAcePosition CaretPosition { get { return m_position; } }
        public Ace_CursorTypes CursorType { get; set; }
        public Ace_RestrictionTypes CursorRestriction { get; set; }
    }
}
