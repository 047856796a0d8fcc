/*
 * Declares the UI Automation text-pattern surface used through COM: a text pattern hands out
 * ranges for the whole document, the current selection or a child element, and each range can be
 * compared, expanded, moved, read, measured and scrolled. Every interface is an IUnknown-based
 * ComImport, so the runtime binds members to vtable slots purely by declaration order, and the gap
 * methods hold the places of slots that are not called. TypeIdentifier marks the types for type
 * equivalence with matching interop types in other assemblies.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;

namespace Interop.UIAutomation
{
    [TypeIdentifier("944DE083-8FB8-45CF-BCB7-C477ACB2F897", "Interop.UIAutomation.TextPatternRangeEndpoint")]
    public enum TextPatternRangeEndpoint
    {
        /// <summary>
        /// Start is 0 and End is 1; endpoint-taking range methods use this to pick which end they
        /// act on.
        /// </summary>
        TextPatternRangeEndpoint_Start,
        TextPatternRangeEndpoint_End
    }
}

namespace Interop.UIAutomation
{
    [TypeIdentifier("944DE083-8FB8-45CF-BCB7-C477ACB2F897", "Interop.UIAutomation.TextUnit")]
    public enum TextUnit
    {
        /// <summary>
        /// Units run from Character (0) up to Document (6) and set the step size for expanding and
        /// moving ranges.
        /// </summary>
        TextUnit_Character,
        TextUnit_Format,
        TextUnit_Word,
        TextUnit_Line,
        TextUnit_Paragraph,
        TextUnit_Page,
        TextUnit_Document
    }
}

namespace Interop.UIAutomation
{
    [ComImport()]
    [Guid("32EBA289-3583-42C9-9C59-3B6D9A1E9B6A")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier]
    public interface IUIAutomationTextPattern
    {
        /// <summary>
        /// Reserves one vtable slot so RangeFromChild lands at its real position; it is not meant
        /// to be called.
        /// </summary>
        [SpecialName]
        void _VtblGap1_1();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        IUIAutomationTextRange RangeFromChild([MarshalAs(UnmanagedType.Interface)][In] IUIAutomationElement child);

        /// <summary>
        /// Returns the selected ranges as an array object, read through Length and GetElement.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        IUIAutomationTextRangeArray GetSelection();

        [SpecialName]
        void _VtblGap2_1();

        [DispId(1610678276)]
        IUIAutomationTextRange DocumentRange { [MethodImplAttribute(MethodImplOptions.InternalCall)][return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}

namespace Interop.UIAutomation
{
    [ComImport()]
    [Guid("A543CC6A-F4AE-494B-8239-C814481187A8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier]
    public interface IUIAutomationTextRange
    {
        /// <summary>
        /// Reserves two slots ahead of CompareEndpoints; reordering any member here shifts every
        /// later call onto the wrong native method.
        /// </summary>
        [SpecialName]
        void _VtblGap1_2();

        /// <summary>
        /// Returns a negative, zero or positive value as this range's srcEndPoint lies before, at
        /// or after targetEndPoint of range; if this range starts at character 3 and range ends at
        /// 10, comparing Start with End gives a negative result.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int CompareEndpoints([In] TextPatternRangeEndpoint srcEndPoint, [MarshalAs(UnmanagedType.Interface)][In] IUIAutomationTextRange range, [In] TextPatternRangeEndpoint targetEndPoint);

        /// <summary>
        /// Changes this range in place, so clone first when the original span is still needed.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ExpandToEnclosingUnit([In] TextUnit TextUnit);

        [SpecialName]
        void _VtblGap2_2();

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetAttributeValue([In] int attr);

        /// <summary>
        /// Returns doubles in groups of four (left, top, width, height), one group per visible
        /// line, so a range spanning two lines yields eight values.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        Array GetBoundingRectangles();

        [SpecialName]
        void _VtblGap3_1();

        /// <summary>
        /// A maxLength of -1 returns all text in the range; a positive value caps the returned
        /// string length.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetText([In] int maxLength);

        /// <summary>
        /// Returns how many units the range actually moved, which is smaller than count when it
        /// reaches the start or end of the document.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        int Move([In] TextUnit unit, [In] int count);

        [SpecialName]
        void _VtblGap4_1();

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void MoveEndpointByRange([In] TextPatternRangeEndpoint srcEndPoint, [MarshalAs(UnmanagedType.Interface)][In] IUIAutomationTextRange range, [In] TextPatternRangeEndpoint targetEndPoint);

        [SpecialName]
        void _VtblGap5_3();

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ScrollIntoView([In] int alignToTop);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        IUIAutomationElementArray GetChildren();
    }
}

namespace Interop.UIAutomation
{
    [ComImport()]
    [Guid("CE4AE76A-E717-4C98-81EA-47371D028EB6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier]
    public interface IUIAutomationTextRangeArray
    {
        [DispId(1610678272)]
        int Length { [MethodImplAttribute(MethodImplOptions.InternalCall)] get; }

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        IUIAutomationTextRange GetElement([In] int index);
    }
}

namespace Interop.UIAutomation
{
    /// <summary>
    /// Because a ComImport interface does not inherit its base's vtable layout, the slots it uses
    /// are redeclared with new in full slot order, with gaps covering the rest.
    /// </summary>
    [ComImport()]
    [Guid("6A315D69-5512-4C2E-85F0-53FCE6DD4BC2")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier]
    public interface IUIAutomationTextRange3 : IUIAutomationTextRange2
    {
        /// <summary>
        /// Occupies the first slot after IUnknown; the copy can be moved or expanded without
        /// altering this range.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new IUIAutomationTextRange Clone();

        [SpecialName]
        new void _VtblGap1_2();

        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new void ExpandToEnclosingUnit([In] TextUnit TextUnit);

        [SpecialName]
        new void _VtblGap2_4();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new IUIAutomationElement GetEnclosingElement();

        [SpecialName]
        new void _VtblGap3_2();

        /// <summary>
        /// Moves only the chosen endpoint by count units and returns the number moved; pushing
        /// Start past End collapses the range to an empty span.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new int MoveEndpointByUnit([In] TextPatternRangeEndpoint endpoint, [In] TextUnit unit, [In] int count);

        [SpecialName]
        new void _VtblGap4_7();

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new IUIAutomationElement GetEnclosingElementBuildCache([In][MarshalAs(UnmanagedType.Interface)] IUIAutomationCacheRequest cacheRequest);

        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        new IUIAutomationElementArray GetChildrenBuildCache([In][MarshalAs(UnmanagedType.Interface)] IUIAutomationCacheRequest cacheRequest);

        /// <summary>
        /// attributeIdCount must equal attributeIds.Length; the result holds one value per
        /// requested identifier, in the same order.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        Array GetAttributeValues([In][MarshalAs(UnmanagedType.LPArray)] int[] attributeIds, [In] int attributeIdCount);
    }
}

namespace Interop.UIAutomation
{
    [ComImport()]
    [Guid("BB9B40E0-5E04-46BD-9BE0-4B601B9AFAD4")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier]
    public interface IUIAutomationTextRange2 : IUIAutomationTextRange
    {
    }
}

namespace Interop.UIAutomation
{
    [ComImport()]
    [Guid("6749C683-F70D-4487-A698-5F79D55290D6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier]
    public interface IUIAutomationElement2 : IUIAutomationElement
    {
    }
}

namespace Interop.UIAutomation
{
    [ComImport()]
    [Guid("352FFBA8-0973-437C-A61F-F64CAFD81DF9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier]
    public interface IUIAutomationCondition
    {
    }
}

namespace Interop.UIAutomation
{
    [ComImport()]
    [Guid("A94CD8B1-0844-4CD6-9D2D-640537AB39E9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier]
    public interface IUIAutomationValuePattern
    {
    }
}

namespace Interop.UIAutomation
{
    [ComImport()]
    [Guid("94CF8058-9B8D-4AB9-8BFD-4CD0A33C8C70")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier]
    public interface IUIAutomationTogglePattern
    {
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Toggle();
    }
}
