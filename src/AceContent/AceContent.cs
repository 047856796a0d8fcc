/*
 * Holds a content tree in plain objects and serializes it to a FlatBuffers byte array.
 * CreateFlatBuffer starts a builder and lets Write walk the tree depth first. Each node writes its
 * data table first, then its children and the vector of their offsets, and only then its own
 * Content table. FlatBuffers needs this order because a table can only refer to objects that were
 * finished before it was started. The data type byte tells a reader which table Data points to.
 */
using Google.FlatBuffers;
using System.Collections.Generic;

namespace AceContent
{
    // The tree that EdgeEdit hands to Ace, written as laid out in AceContent.fbs.
    public enum StyleType : byte
    {
        /// <summary>
        /// Stored as a byte. Value 0 equals the default given to AddByte, so it is left out of the
        /// buffer and reads back as 0.
        /// </summary>
        Normal
    }

    public enum EditType : byte
    {
        PlainEdit,
        PasswordEdit
    }

    public class Caret
    {
    }

    public class Style
    {
        public StyleType Type { get; set; }
    }

    public class ControlProperties
    {
    }

    public class Edit
    {
        public ControlProperties ControlProperties { get; set; }
        public string Label { get; set; }
        public EditType Type { get; set; }
    }

    public class Text
    {
        public string Str { get; set; }
    }

    public class Content
    {
        // One of Caret, Style, Edit or Text: the members of the ContentData union, in its order.
        public object Data { get; set; }
        public List<Content> Children { get; set; }

        public byte[] CreateFlatBuffer()
        {
            // The buffer starts at 256 bytes, and the builder grows it as the tree needs.
            FlatBufferBuilder builder = new FlatBufferBuilder(256);
            builder.Finish(Write(builder));
            // Returns a new array holding only the finished bytes, not the builder's unused space.
            return builder.SizedByteArray();
        }

        private int Write(FlatBufferBuilder builder)
        {
            // Null or unrecognized Data leaves type 0 and offset 0. Both equal their defaults, so
            // the Content table stores no data field.
            byte dataType = 0;
            int dataOffset = 0;
            switch (Data)
            {
                case Caret:
                    dataType = 1;
                    dataOffset = WriteEmptyTable(builder);
                    break;
                case Style style:
                    dataType = 2;
                    builder.StartTable(1);
                    builder.AddByte(0, (byte)style.Type, 0);
                    dataOffset = builder.EndTable();
                    break;
                case Edit edit:
                    dataType = 3;
                    // Strings and sub-tables must be created before StartTable. ControlProperties
                    // is written as an empty table whatever it holds, and a null one is left out.
                    int controlProperties = edit.ControlProperties == null ? 0 : WriteEmptyTable(builder);
                    int label = edit.Label == null ? 0 : builder.CreateString(edit.Label).Value;
                    builder.StartTable(3);
                    builder.AddOffset(0, controlProperties, 0);
                    builder.AddOffset(1, label, 0);
                    builder.AddByte(2, (byte)edit.Type, 0);
                    dataOffset = builder.EndTable();
                    break;
                case Text text:
                    dataType = 4;
                    int str = text.Str == null ? 0 : builder.CreateString(text.Str).Value;
                    builder.StartTable(1);
                    builder.AddOffset(0, str, 0);
                    dataOffset = builder.EndTable();
                    break;
            }

            int children = 0;
            if (Children != null)
            {
                int[] childOffsets = new int[Children.Count];
                for (int i = 0; i < childOffsets.Length; i++)
                {
                    // Children are written first by recursion, so their offsets exist before the
                    // vector is built.
                    childOffsets[i] = Children[i].Write(builder);
                }

                builder.StartVector(sizeof(int), childOffsets.Length, sizeof(int));
                // The builder writes backward, so adding the offsets in reverse makes the vector
                // read in list order. For children [A, B], B is added first and a reader sees A,
                // B.
                for (int i = childOffsets.Length - 1; i >= 0; i--)
                {
                    builder.AddOffset(childOffsets[i]);
                }
                children = builder.EndVector().Value;
            }

            // Fields 0, 1 and 2 sit at vtable slots 4, 6 and 8, the slots Program.Describe reads.
            builder.StartTable(3);
            builder.AddByte(0, dataType, 0);
            builder.AddOffset(1, dataOffset, 0);
            builder.AddOffset(2, children, 0);
            return builder.EndTable();
        }

        private static int WriteEmptyTable(FlatBufferBuilder builder)
        {
            builder.StartTable(0);
            return builder.EndTable();
        }
    }
}
