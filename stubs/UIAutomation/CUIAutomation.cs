// Stand-in for CUIAutomation, the COM client object of Windows UI Automation, which exists only on
// Windows. Like UIA it keeps one registry of event handlers for the whole process; a stand-in
// provider raises its events through RaiseAutomationEvent.
using System.Collections.Generic;

namespace Interop.UIAutomation
{
    public class CUIAutomation
    {
        private static readonly object m_lock = new object();
        private static readonly List<(int EventId, IUIAutomationElement Element, IUIAutomationEventHandler Handler)> m_handlers =
            new List<(int EventId, IUIAutomationElement Element, IUIAutomationEventHandler Handler)>();
        private static readonly object m_mixedAttributeValue = new object();

        public object ReservedMixedAttributeValue { get { return m_mixedAttributeValue; } }

        /// <summary>
        /// This stub ignores scope and cacheRequest, matching a handler only by event id and the
        /// exact element given. UI Automation instead uses the scope to also cover the element's
        /// descendants.
        /// </summary>
        public void AddAutomationEventHandler(int eventId, IUIAutomationElement element, TreeScope scope,
            IUIAutomationCacheRequest cacheRequest, IUIAutomationEventHandler handler)
        {
            lock (m_lock)
            {
                m_handlers.Add((eventId, element, handler));
            }
        }

        public void RemoveAutomationEventHandler(int eventId, IUIAutomationElement element, IUIAutomationEventHandler handler)
        {
            lock (m_lock)
            {
                m_handlers.Remove((eventId, element, handler));
            }
        }

        public IUIAutomationCondition CreateTrueCondition()
        {
            return new TrueCondition();
        }

        public static void RaiseAutomationEvent(int eventId, IUIAutomationElement element)
        {
            List<IUIAutomationEventHandler> handlers = new List<IUIAutomationEventHandler>();
            lock (m_lock)
            {
                foreach (var registration in m_handlers)
                {
                    if (registration.EventId == eventId && registration.Element == element)
                    {
                        handlers.Add(registration.Handler);
                    }
                }
            }

            foreach (IUIAutomationEventHandler handler in handlers)
            {
                handler.HandleAutomationEvent(element, eventId);
            }
        }

        private class TrueCondition : IUIAutomationCondition
        {
        }
    }
}
