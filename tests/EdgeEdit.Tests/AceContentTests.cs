/*
 * Checks that a Content tree built in code is written as a FlatBuffer in the AceContent schema
 * layout. It reads the bytes back through raw FlatBuffers Table accessors at fixed vtable slots:
 * the root union tag, the Edit's label and type, and each child's tag and data.
 */
using AceContent;
using Google.FlatBuffers;
using System.Collections.Generic;
using Xunit;

namespace EdgeEdit.Tests
{
    public class AceContentTests
    {
        // Slots of AceContent.fbs as vtable offsets.
        private const int ContentDataType = 4, ContentData = 6, ContentChildren = 8;
        private const int EditLabel = 6, EditType = 8, TextStr = 4;

        private static Table Indirect(Table table, int position)
        {
            // Reads the offset stored at position and returns the table it points to, in the same
            // buffer.
            return new Table(table.__indirect(position), table.bb);
        }

        [Fact]
        public void EditWithChildrenIsWrittenAsTheSchemaLaysItOut()
        {
            Content edit = new Content
            {
                Data = new Edit { Label = "Password", Type = AceContent.EditType.PasswordEdit },
                Children = new List<Content>
                {
                    new Content { Data = new Caret() },
                    new Content { Data = new Text { Str = "secret" } },
                },
            };

            ByteBuffer bb = new ByteBuffer(edit.CreateFlatBuffer());
            // The first four bytes of a FlatBuffer hold the root table's offset from the buffer
            // start.
            Table root = new Table(bb.GetInt(bb.Position) + bb.Position, bb);

            Assert.Equal(3, bb.Get(root.bb_pos + root.__offset(ContentDataType)));
            Table editTable = Indirect(root, root.bb_pos + root.__offset(ContentData));
            Assert.Equal("Password", editTable.__string(editTable.bb_pos + editTable.__offset(EditLabel)));
            Assert.Equal((byte)AceContent.EditType.PasswordEdit, bb.Get(editTable.bb_pos + editTable.__offset(EditType)));

            int children = root.__offset(ContentChildren);
            Assert.Equal(2, root.__vector_len(children));
            Table caret = Indirect(root, root.__vector(children));
            // Children is a vector of 4-byte offsets, so the second child's offset sits one int
            // after the first.
            Table text = Indirect(root, root.__vector(children) + sizeof(int));
            Assert.Equal(1, bb.Get(caret.bb_pos + caret.__offset(ContentDataType)));
            // __offset gives 0 for a field absent from the vtable, so a childless Caret must write
            // no children vector.
            Assert.Equal(0, caret.__offset(ContentChildren));
            Assert.Equal(4, bb.Get(text.bb_pos + text.__offset(ContentDataType)));
            Table textTable = Indirect(text, text.bb_pos + text.__offset(ContentData));
            Assert.Equal("secret", textTable.__string(textTable.bb_pos + textTable.__offset(TextStr)));
        }
    }
}
