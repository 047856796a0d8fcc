/*
 * Drives the Ace library from standard input. It builds an EditField and an Area over that field's
 * text pattern and element. It registers one Callbacks object for both edit and selection events
 * on the caret position. It then runs one command per input line until input ends. Commands that
 * change the field call EditField, which raises UI Automation events. Query commands ask the caret
 * for content, which comes back as a FlatBuffers byte array. The Describe overloads turn that
 * array into one printed line, walking child nodes recursively.
 */
using AceContent;
using Google.FlatBuffers;
using Interop.Ace;
using Interop.UIAutomation;
using System;
using System.Collections.Generic;

namespace EdgeEdit
{
    // Plays the host: creates an Area over a stand-in Edge edit field, sets callbacks that print the
    // events, and runs commands from standard input, printing what the library gives back.
    class Program
    {
        /// <summary>
        /// Printed for an unknown command, and also when a command's number guard fails; "caret x"
        /// and a bare "select 3" both end up here.
        /// </summary>
        private const string Usage = "usage: text <text> | caret <n> | select <start> <end> | password | character | word | line | paragraph | selection | prior | remove";

        /// <summary>
        /// A single object serves both callback interfaces. Each method only prints one line, and
        /// the two selection methods print the text passed to them.
        /// </summary>
        private class Callbacks : IAceEditCallbacks, IAceSelectionCallbacks
        {
            public void PositionChanged() { Console.WriteLine("PositionChanged"); }
            public void TextChanged() { Console.WriteLine("TextChanged"); }
            public void SelectedEvent(ref string text) { Console.WriteLine("SelectedEvent: " + text); }
            public void DeselectedEvent(ref string text) { Console.WriteLine("DeselectedEvent: " + text); }
        }

        static void Main()
        {
            EditField field = new EditField();
            Area area = new Area(field.TextPattern, field.Element);
            // The caret position is read once. The callback setup, the casts and every query below
            // all use this same object.
            IAcePosition caret = area.CaretPosition;
            Callbacks callbacks = new Callbacks();
            ((IAceEditCallbacksSetup)caret).SetEditCallbacks(callbacks);
            ((IAceSelectionCallbacksSetup)caret).SetSelectionCallbacks(callbacks);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // The count of 2 keeps the rest of the line whole. "text a b" gives the command
                // "text" and the argument "a b", spaces included.
                string[] words = line.Split(' ', 2);
                // With no argument this is empty. Splitting it then gives one empty part, which
                // fails every int.TryParse below.
                string argument = words.Length > 1 ? words[1] : "";
                // "select 2 5" gives two parts. "select 2  5", with two spaces, gives three parts
                // and fails the length check.
                string[] numbers = argument.Split(' ');
                // These need values before the `when` guards because they are written through
                // `out` there.
                int start = 0, end = 0;
                try
                {
                    switch (words[0])
                    {
                        case "text":
                            // The two typed characters \ and n become a real newline, so
                            // multi-line text can be entered on one input line.
                            field.SetText(argument.Replace("\\n", "\n"));
                            break;
                        // When the guard fails, this case is skipped and default prints Usage.
                        // Equal offsets place the caret with nothing selected.
                        case "caret" when numbers.Length == 1 && int.TryParse(numbers[0], out start):
                            field.Select(start, start);
                            break;
                        case "select" when numbers.Length == 2 && int.TryParse(numbers[0], out start) && int.TryParse(numbers[1], out end):
                            field.Select(start, end);
                            break;
                        case "password":
                            // This only sets a property. Unlike SetText and Select, it raises no
                            // event.
                            field.IsPassword = true;
                            break;
                        case "character":
                            Console.WriteLine(Describe(caret.GetCharacter()));
                            break;
                        case "word":
                            Console.WriteLine(Describe(caret.GetWord()));
                            break;
                        case "line":
                            Console.WriteLine(Describe(caret.GetLine()));
                            break;
                        case "paragraph":
                            Console.WriteLine(Describe(caret.GetParagraph()));
                            break;
                        case "selection":
                            // Assumes the caret object also implements IAceSelection. If it does
                            // not, the InvalidCastException is caught below.
                            Console.WriteLine(((IAceSelection)caret).SelectedText);
                            break;
                        case "prior":
                            // A fresh secondary cursor is created on every "prior" command, then
                            // moved back one character before it is read.
                            IAceCursor cursor = caret.CreateSecondaryCursor();
                            cursor.MoveToPriorCharacter();
                            Console.WriteLine(Describe(cursor.GetCharacter()));
                            break;
                        case "remove":
                            ((IAceEditCallbacksSetup)caret).RemoveEditCallbacks();
                            ((IAceSelectionCallbacksSetup)caret).RemoveSelectionCallbacks();
                            break;
                        default:
                            Console.WriteLine(Usage);
                            break;
                    }
                }
                catch (Exception e)
                {
                    // Any exception, including NotImplementedException from EditField members, is
                    // printed, and the loop goes on. Only the end of input, where ReadLine returns
                    // null, stops it.
                    Console.WriteLine("error: " + e.Message);
                }
            }
        }

        // A content buffer decoded by the slots of AceContent.fbs, on one line.
        private static string Describe(byte[] buffer)
        {
            // A null buffer means the library returned no content for the query.
            if (buffer == null)
            {
                return "(nothing)";
            }

            // A FlatBuffers buffer begins with a 32-bit offset to the root table. Adding the
            // current position gives its absolute place; a first int of 12 at position 0 puts the
            // root table at 12.
            ByteBuffer bb = new ByteBuffer(buffer);
            return Describe(new Table(bb.GetInt(bb.Position) + bb.Position, bb));
        }

        private static string Describe(Table content)
        {
            // Vtable slot 6 is field 1 of Content, the data offset. Slot 4 is field 0, the union
            // type byte, and slot 8 is field 2, the children vector, matching the order
            // Content.Write adds them.
            int data = content.__offset(6);
            Table table = new Table(data == 0 ? 0 : content.__indirect(content.bb_pos + data), content.bb);
            string description;
            // Codes 1 to 4 follow the order of cases in Content.Write. A type of 0, meaning no
            // data, or any other code prints "?".
            switch (Byte(content, 4))
            {
                case 1:
                    description = "Caret";
                    break;
                case 2:
                    // Slot 4 is Style's only field. When it reads as absent it gives 0, which is
                    // Normal.
                    description = "Style " + (StyleType)Byte(table, 4);
                    break;
                case 3:
                    // Slot 8 is Edit's field 2, its type. The label and control properties in
                    // slots 4 and 6 are not printed.
                    description = "Edit " + (EditType)Byte(table, 8);
                    break;
                case 4:
                    int str = table.__offset(4);
                    // Newlines are escaped back to \n so each result stays on one output line, the
                    // reverse of the "text" command.
                    description = "Text \"" + (str == 0 ? "" : table.__string(table.bb_pos + str).Replace("\n", "\\n")) + "\"";
                    break;
                default:
                    description = "?";
                    break;
            }

            int children = content.__offset(8);
            if (children != 0)
            {
                List<string> parts = new List<string>();
                // Each vector element is an offset relative to its own position, so __indirect is
                // applied at the vector start plus 4 bytes per element.
                for (int i = 0; i < content.__vector_len(children); i++)
                {
                    parts.Add(Describe(new Table(content.__indirect(content.__vector(children) + i * sizeof(int)), content.bb)));
                }
                // For example, an Edit with two children prints as: Edit PlainEdit: Text "ab" |
                // Caret.
                description += ": " + string.Join(" | ", parts);
            }

            return description;
        }

        /// <summary>
        /// An absent field reads as 0. Content.Write passes 0 as the default to AddByte, and a
        /// default-valued byte is left out of the buffer, so 0 is exactly what the writer omitted.
        /// </summary>
        private static byte Byte(Table table, int slot)
        {
            int offset = table.__offset(slot);
            return offset == 0 ? (byte)0 : table.bb.Get(table.bb_pos + offset);
        }
    }
}
