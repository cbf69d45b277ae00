// Stand-in for the HeavyDutyInspector editor plug-in: its inspector attributes, which do nothing outside the editor.
using System;

namespace HeavyDutyInspector
{
    public enum CommentType { None, Info, Warning }

    public enum Style { Line, Box }

    public enum Alignment { Center }

    public enum ColorEnum { White, Green, Magenta }

    public class CommentAttribute : Attribute
    {
        public CommentAttribute(string comment, CommentType type)
        {
        }
    }

    public class ComplexHeaderAttribute : Attribute
    {
        public ComplexHeaderAttribute(string text, Style style, Alignment alignment, ColorEnum textColor, ColorEnum backgroundColor)
        {
        }
    }

    public class ReorderableArrayAttribute : Attribute
    {
    }
}
