/*
 * Declares the Ace COM interfaces and two point and rectangle structs that match native layouts.
 * IAcePosition returns text spans as byte arrays, and IAceCursor adds movement on top of it;
 * IAceSelection exposes selected text. Two setup interfaces register callback objects that receive
 * selection and edit notifications until the matching Remove call. Every interface is
 * IUnknown-based, so each method maps to a vtable slot in declaration order, and reordering
 * members would call the wrong native function.
 */
#pragma warning disable CS0108, CS0162, CS0219, CS0414, CS0649, CS1574, CS1591, CS1587

namespace Interop.Ace
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    using SafeArray = System.Byte[];
    using SafeArrayOfString = System.String[];

    /// <summary>
    /// Sequential layout with 4-byte packing gives two consecutive 32-bit ints, matching the native
    /// point, so the struct can be passed by pointer without conversion.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [TypeIdentifier("7604359E-B3FC-42DD-B8FB-4F23CFA201EA", "Interop.Ace.tagPOINT")]
    public struct tagPOINT
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// Four 32-bit ints in left, top, right, bottom order; changing the field order would swap the
    /// coordinates the native side reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [TypeIdentifier("7604359E-B3FC-42DD-B8FB-4F23CFA201EA", "Interop.Ace.tagRECT")]
    public struct tagRECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    [ComImport()]
    [Guid("E1FBA768-3BB1-4711-B7DE-096F64039E87")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier()]
    public interface IAceSelection
    {
        /// <summary>
        /// Read-only; the native BSTR is converted to a managed string on each read.
        /// </summary>
        [DispId(1610678272)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string SelectedText { [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; }
    }

    [Guid("5163B3A1-85E5-4B51-B6EE-7FE80AA7FE0A")]
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [TypeIdentifier()]
    public interface IAcePosition
    {
        /// <summary>
        /// Each Get method returns a SAFEARRAY of unsigned bytes, which is marshaled into a new
        /// managed byte array; how those bytes encode text is decided by the native side.
        /// </summary>
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        SafeArray GetCharacter();

        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        SafeArray GetWord();

        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        SafeArray GetLine();

        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        SafeArray GetCurrentElement();

        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        SafeArray GetSentence();

        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        SafeArray GetParagraph();

        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        SafeArray GetFromBeginningOfLine();

        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        SafeArray GetToEndOfLine();

        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        SafeArray GetTextProperties();

        /// <summary>
        /// With no MarshalAs, the bool is marshaled as a 4-byte Win32 BOOL, where any nonzero value
        /// reads as true.
        /// </summary>
        bool IsWithinFocusElementRange();

        /// <summary>
        /// Returns the richer cursor interface, so a plain position can hand out an object that
        /// also supports the Move methods.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        IAceCursor CreateSecondaryCursor();
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("9F49D411-7D2A-4346-851D-1438E0C6EDF6")]
    [ComImport()]
    [TypeIdentifier()]
    public interface IAceCursor : IAcePosition
    {
        /// <summary>
        /// IUnknown interfaces do not inherit base slots in .NET, so all 11 IAcePosition members
        /// are declared again, in the same order, to fill the first slots before the movement
        /// methods.
        /// </summary>
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        new SafeArray GetCharacter();
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        new SafeArray GetWord();
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        new SafeArray GetLine();
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        new SafeArray GetCurrentElement();
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        new SafeArray GetSentence();
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        new SafeArray GetParagraph();
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        new SafeArray GetFromBeginningOfLine();
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        new SafeArray GetToEndOfLine();
        [return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UI1)]
        new SafeArray GetTextProperties();
        new bool IsWithinFocusElementRange();
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAceCursor CreateSecondaryCursor();

        /// <summary>
        /// Movement methods follow the 11 inherited slots; their order must match the native vtable
        /// exactly.
        /// </summary>
        bool MoveToNextCharacter();
        bool MoveToPriorCharacter();
        bool MoveToNextWord();
        bool MoveToPriorWord();
        bool MoveToNextLine();
        bool MoveToPriorLine();
        bool MoveToBeginningOfLine();
        bool MoveToEndOfLine();
        bool MoveToNextSentence();
        bool MoveToPriorSentence();
        bool MoveToNextParagraph();
        bool MoveToPriorParagraph();
        bool MoveToNextPage();
        bool MoveToPriorPage();
        bool MoveToNextElement();
        bool MoveToPriorElement();
        bool MoveToBeginningOfDocument();
        bool MoveToEndOfDocument();
        /// <summary>
        /// The point is passed by pointer as input only; the native side reads it and the managed
        /// struct is not updated.
        /// </summary>
        bool MoveToPoint([In] ref tagPOINT pt);
    }

    [Guid("C69C3AE5-EEAB-49A3-9962-177FDB2D876B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    [TypeIdentifier()]
    public interface IAceSelectionCallbacks
    {
        /// <summary>
        /// Called on the object registered through SetSelectionCallbacks; the text arrives as an
        /// input-only BSTR reference.
        /// </summary>
        void SelectedEvent([MarshalAs(UnmanagedType.BStr)] [In] ref string text);
        void DeselectedEvent([MarshalAs(UnmanagedType.BStr)] [In] ref string text);
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("F6B53AE9-2837-40D0-A400-9F3866B2579A")]
    [ComImport()]
    [TypeIdentifier()]
    public interface IAceSelectionCallbacksSetup
    {
        /// <summary>
        /// Registers one callback object; RemoveSelectionCallbacks detaches it.
        /// </summary>
        void SetSelectionCallbacks([In] [MarshalAs(UnmanagedType.Interface)] IAceSelectionCallbacks selectionCallbacks);
        void RemoveSelectionCallbacks();
    }

    [Guid("36A535A5-099D-4A47-A0B3-62612294D06C")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport()]
    [TypeIdentifier()]
    public interface IAceEditCallbacks
    {
        /// <summary>
        /// Both notifications carry no data, so a handler that needs the new position or text has
        /// to query it through a position or cursor.
        /// </summary>
        void PositionChanged();
        void TextChanged();
    }

    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("5EDEF866-F8B4-484D-865A-2657F2E487D3")]
    [ComImport()]
    [TypeIdentifier()]
    public interface IAceEditCallbacksSetup
    {
        /// <summary>
        /// Pairs with RemoveEditCallbacks in the same way as the selection setup interface.
        /// </summary>
        void SetEditCallbacks([In] [MarshalAs(UnmanagedType.Interface)] IAceEditCallbacks editCallbacks);
        void RemoveEditCallbacks();
    }
}
