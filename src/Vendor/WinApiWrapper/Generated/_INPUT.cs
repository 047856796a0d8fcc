/*
 * Mirrors the Win32 SendInput INPUT record and related values: Input pairs a type tag with an
 * InputUnion whose mouse, keyboard and hardware members share offset 0, so only the member
 * matching type carries meaning.
 */
using System;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using WinApiWrappers;

namespace WinApiWrappers
{
    internal struct FixedPoint
    {
        public int x;
        public int y;
    }
}

namespace WinApiWrappers
{
    internal struct HARDWAREINPUT
    {
        public int msg;
        public short wParamL;
        public short wParamH;
    }
}

namespace WinApiWrappers
{
    internal struct Input
    {
        public SendInputEventType type;
        public InputUnion input;
    }
}

namespace WinApiWrappers
{
    /// <summary>
    /// Explicit layout overlays the three members, making the union as large as its biggest member,
    /// MouseInputData.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct InputUnion
    {
        [FieldOffset(0)]
        public MouseInputData mouse;
        [FieldOffset(0)]
        public KEYBDINPUT keyboard;
        [FieldOffset(0)]
        public HARDWAREINPUT hardware;
    }
}

namespace WinApiWrappers
{
    internal struct KEYBDINPUT
    {
        public ushort vk;
        public ushort scan;
        public uint flags;
        public uint time;
        public IntPtr extraInfo;
    }
}

namespace WinApiWrappers
{
    internal struct MouseInputData
    {
        public int x;
        public int y;
        public uint mouseData;
        public MouseEventFlags flags;
        public uint time;
        public IntPtr extraInfo;
    }
}

namespace WinApiWrappers
{
    internal enum MouseEventFlags : uint
    {
    }
}

namespace WinApiWrappers
{
    public enum MouseInputType
    {
        LeftClick,
        RightClick
    }
}

namespace WinApiWrappers
{
    /// <summary>
    /// Mouse 0, Keyboard 1 and Hardware 2 are the numeric INPUT type values SendInput expects.
    /// </summary>
    internal enum SendInputEventType
    {
        Mouse,
        Keyboard,
        Hardware
    }

    /// <summary>
    /// SM_CXSCREEN 0 and SM_CYSCREEN 1 match the GetSystemMetrics indices for primary screen width
    /// and height.
    /// </summary>
    internal enum SystemMetric
    {
        SM_CXSCREEN,
        SM_CYSCREEN
    }
}
