/*
 * Factory methods push an ImGui ID, a style variable, a style colour, a font or a batch of
 * colours, and return a value whose Dispose pops that entry again, so a using block restores the
 * stack on exit, even on exceptions. Most scopes are readonly ref structs: using disposes them by
 * pattern without IDisposable, but they cannot be boxed, stored in fields or held across await.
 * Nested using blocks dispose in reverse order, which matches the push order the stacks require.
 */
using System;
using System.Collections.Generic;
using Quadavel.Common.Numerics;

namespace Quadavel.ImGuiScopes;

public static class Scopes
{
    public static IntIdScope Id(int id)
        => new IntIdScope(id);

    public static StyleVarVec2Scope StyleVar(ImGuiStyleVar idx, Vec2 val)
        => new StyleVarVec2Scope(idx, val);

    public static StyleVarFloatScope StyleVar(ImGuiStyleVar idx, float val)
        => new StyleVarFloatScope(idx, val);

    public static StyleColorVec4Scope StyleColor(ImGuiCol idx, Vec4 col)
        => new StyleColorVec4Scope(idx, col);

    public static FontSizeScope Font(ImFontPtr font, float size)
        => new FontSizeScope(font, size);


    public static StyleColorSetScope StyleColorSet(IReadOnlyList<(ImGuiCol col, Vec4 col4)> colors)
        => new StyleColorSetScope(colors);

    public readonly ref struct IntIdScope
    {
        public IntIdScope(int id)
            => ImGui.PushID(id);

        public void Dispose()
            => ImGui.PopID();
    }

    public readonly ref struct StyleVarVec2Scope
    {
        public StyleVarVec2Scope(ImGuiStyleVar idx, Vec2 val)
            => ImGui.PushStyleVar(idx, val);

        public void Dispose()
            => ImGui.PopStyleVar(1);
    }

    public readonly ref struct StyleVarFloatScope
    {
        public StyleVarFloatScope(ImGuiStyleVar idx, float val)
            => ImGui.PushStyleVar(idx, val);

        public void Dispose()
            => ImGui.PopStyleVar(1);
    }

    public readonly ref struct StyleColorVec4Scope
    {
        public StyleColorVec4Scope(ImGuiCol idx, Vec4 col)
            => ImGui.PushStyleColor(idx, col);

        public void Dispose()
            => ImGui.PopStyleColor(1);
    }

    public readonly struct FontSizeScope : IDisposable
    {
        /// <summary>
        /// A default-constructed FontSizeScope never pushed anything, so this flag lets it skip the
        /// pop; unlike the ref structs, this type implements IDisposable and can be boxed or
        /// stored.
        /// </summary>
        private readonly bool _pushed;

        public FontSizeScope(ImFontPtr font, float size)
        {
            ImGui.PushFont(font, size);
            _pushed = true;
        }

        public void Dispose()
        {
            if (_pushed)
                ImGui.PopFont();
        }
    }

    public readonly ref struct StyleColorSetScope
    {
        private readonly int _count;

        public StyleColorSetScope(IReadOnlyList<(ImGuiCol col, Vec4 col4)> colors)
        {
            foreach ((ImGuiCol c, Vec4 v) in colors)
            {
                ImGui.PushStyleColor(c, v);
            }

            // Dispose pops this many colours in one call; an empty list gives 0, and the pop is
            // then skipped.
            _count = colors.Count;
        }


        public void Dispose()
        {
            if (_count > 0)
                ImGui.PopStyleColor(_count);
        }
    }
}
