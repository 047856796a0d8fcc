/*
 * Declares UI Automation tree scopes and text event identifiers; TypeIdentifier lets the runtime
 * treat TreeScope as equivalent to identically identified types in other assemblies.
 */
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace Interop.UIAutomation
{
    [TypeIdentifier("944DE083-8FB8-45CF-BCB7-C477ACB2F897", "Interop.UIAutomation.TreeScope")]
    public enum TreeScope
    {
        TreeScope_None = 0,
        TreeScope_Element = 1,
        TreeScope_Children = 2,
        TreeScope_Descendants = 4,
        TreeScope_Parent = 8,
        TreeScope_Ancestors = 0x10,
        /// <summary>
        /// Subtree is 0x7, the union of Element, Children and Descendants (1 + 2 + 4).
        /// </summary>
        TreeScope_Subtree = 0x7
    }
}

namespace Interop.UIAutomation
{
    public static class UIA_EventId
    {
        public const int UIA_Text_TextSelectionChangedEventId = 20014;
        public const int UIA_Text_TextChangedEventId = 20015;
    }
}
