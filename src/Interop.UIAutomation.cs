/*
 * Declares a subset of the UI Automation COM interfaces: elements, element arrays, cache requests,
 * an event handler, and the invoke, selection-item and text-child patterns. Members keep native
 * vtable order, and placeholder methods fill the slots not declared here, so each declared method
 * lands on its real slot. Cached members and GetCachedPattern read values that were captured when
 * the element was fetched through a cache request. Pattern objects come back as plain COM objects,
 * and the caller casts them to the pattern interfaces declared here.
 */
#pragma warning disable CS0108, CS0162, CS0219, CS0414, CS0649, CS1574, CS1591, CS1587

namespace Interop.UIAutomation
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    using SafeArray = System.Byte[];
    using SafeArrayOfString = System.String[];

    [Guid("146C3C17-F12E-4E22-8C27-F894B9B79C69")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    [TypeIdentifier()]
    public interface IUIAutomationEventHandler
    {
        /// <summary>
        /// Receives the element that raised the event and the numeric event id, which tells one
        /// registered event from another.
        /// </summary>
        void HandleAutomationEvent([MarshalAs(UnmanagedType.Interface)][In] IUIAutomationElement sender, [In] int eventId);
    }

    [Guid("14314595-B4BC-4055-95F2-58F2E42C9855")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    [TypeIdentifier()]
    public interface IUIAutomationElementArray
    {
        [DispId(1610678272)]
        int Length { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I4)] get; }

        /// <summary>
        /// Valid indexes run from 0 to Length minus 1.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        IUIAutomationElement GetElement([In] int index);
    }

    [Guid("D22108AA-8AC5-49A5-837B-37BBB3D7591E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    [TypeIdentifier()]
    public interface IUIAutomationElement
    {
        void SetFocus();
        /// <summary>
        /// Returns a SAFEARRAY as System.Array; comparing two runtime ids tells whether two element
        /// references point to the same element.
        /// </summary>
        System.Array GetRuntimeId();
        /// <summary>
        /// Placeholder that reserves vtable slots so the next declared method lands on its native
        /// slot; removing it shifts every later call.
        /// </summary>
        void _VtblGap1_4();

        [return: MarshalAs(UnmanagedType.Interface)]
        IUIAutomationElement BuildUpdatedCache([MarshalAs(UnmanagedType.Interface)][In] IUIAutomationCacheRequest cacheRequest);

        [return: MarshalAs(UnmanagedType.Struct)]
        dynamic GetCurrentPropertyValue([In] int propertyId);

        void _VtblGap2_1();

        [return: MarshalAs(UnmanagedType.Struct)]
        dynamic GetCachedPropertyValue([In] int propertyId);

        void _VtblGap3_3();

        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCurrentPattern([In] int patternId);

        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCachedPattern([In] int patternId);

        [return: MarshalAs(UnmanagedType.Interface)]
        IUIAutomationElement GetCachedParent();

        [return: MarshalAs(UnmanagedType.Interface)]
        IUIAutomationElementArray GetCachedChildren();

        void _VtblGap4_2();

        [DispId(1610678291)]
        string CurrentLocalizedControlType { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(1610678292)]
        string CurrentName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        void _VtblGap5_11();

        /// <summary>
        /// A BOOL is returned as int, so any nonzero value means the element is a password field.
        /// </summary>
        [DispId(1610678304)]
        int CurrentIsPassword { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I4)] get; }

        void _VtblGap6_18();

        [DispId(1610678323)]
        string CachedLocalizedControlType { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(1610678324)]
        string CachedName { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    [Guid("FB377FBE-8EA6-46D5-9C73-6499642D3059")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    [TypeIdentifier()]
    public interface IUIAutomationInvokePattern
    {
        void Invoke();
    }

    [Guid("A8EFA66A-0FDA-421A-9194-38021F3578EA")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    [TypeIdentifier()]
    public interface IUIAutomationSelectionItemPattern
    {
        void Select();
    }

    [Guid("8471DF34-AEE0-4A01-A7DE-7DB9AF12C296")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    [TypeIdentifier()]
    public interface IUIAutomationElement3 : IUIAutomationElement2
    {
        /// <summary>
        /// Placeholder that covers the slots inherited from IUIAutomationElement2, putting
        /// CachedAriaProperties on its native slot.
        /// </summary>
        new void _VtblGap1_75();

        [DispId(1610678347)]
        string CachedAriaProperties { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    [Guid("B32A92B5-BC25-4078-9C08-D7EE95C48E03")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    [TypeIdentifier()]
    public interface IUIAutomationCacheRequest
    {
        void AddProperty([In] int propertyId);
        void AddPattern([In] int patternId);
        [return: MarshalAs(UnmanagedType.Interface)]
        IUIAutomationCacheRequest Clone();

        /// <summary>
        /// Controls which related elements, such as children, are cached along with the element.
        /// </summary>
        [DispId(1610678275)]
        TreeScope TreeScope { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.I4)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [param: MarshalAs(UnmanagedType.I4)] set; }

        /// <summary>
        /// Limits which elements the cached tree includes.
        /// </summary>
        [DispId(1610678277)]
        IUIAutomationCondition TreeFilter { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; [MethodImpl(MethodImplOptions.InternalCall)] [param: In] [param: MarshalAs(UnmanagedType.Interface)] set; }
    }

    [Guid("6552B038-AE05-40C8-ABFD-AA08352AAB86")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    [TypeIdentifier()]
    public interface IUIAutomationTextChildPattern
    {
        /// <summary>
        /// Leads from a text child back to the element that contains its text.
        /// </summary>
        [DispId(1610678272)]
        IUIAutomationElement TextContainer { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

}
