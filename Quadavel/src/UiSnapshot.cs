/*
 * Defines blittable mirrors of the native item and window snapshot records that the capture entry
 * points return. Because the layout is sequential, fields match the native struct by position.
 * Field order and types must therefore stay exactly as the native side declares them. Byte fields
 * hold 0 or 1 flags.
 */
using System;
using System.Runtime.InteropServices;
using Quadavel.Common.Numerics;

namespace Quadavel
{
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct UiItemSnapshot
    {
        public uint WindowId;
        public uint Id;
        /// <summary>
        /// Points to IdStackCount entries of native memory.
        /// </summary>
        public uint* IdStack;
        public int IdStackCount;
        /// <summary>
        /// These byte pointers are native null-terminated UTF-8 strings, and a consumer copies them
        /// before destroying the snapshot.
        /// </summary>
        public byte* Label;
        public byte* Name;
        public byte* Role;
        public byte* Action;
        public byte* Value;
        public Vec2 RectMin;
        public Vec2 RectMax;
        public int ItemFlags;
        public int StatusFlags;
        public byte Visible;
        public byte Hovered;
        public byte Active;
        public byte Focused;
        public byte Disabled;
        public byte Openable;
        public byte Open;
        public byte Checkable;
        public byte Checked;
        public byte Selected;
        public byte Inputable;
        public byte Edited;
        public byte Deactivated;
        public byte ToggledOpen;
        public byte ToggledSelection;
    }

    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct UiWindowSnapshot
    {
        public uint Id;
        public uint ParentWindowId;
        public uint RootWindowId;
        public uint ViewportId;
        public Vec2 Pos;
        public Vec2 Size;
        public ImGuiWindowFlags WindowFlags;
        public ImGuiChildFlags ChildFlags;
        public int BeginOrderWithinContext;
        public byte SubmittedThisFrame;
        public byte ContentVisible;
        public byte Focused;
        public byte Hovered;
        public byte Collapsed;
        public byte* Name;
    }
}
