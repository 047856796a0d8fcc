/*
 * Tests Area against an EditField that stands in for the host's text field. Each test sets the
 * field's text and selection and reads content through the Area's caret position. It compares the
 * returned FlatBuffer bytes with buffers built by the helpers, so layout and values must match
 * byte for byte. The callback tests drive selection and text changes on the field and check the
 * ordered events that a Recorder collects.
 */
using AceContent;
using Interop.Ace;
using Interop.UIAutomation;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Xunit;

namespace EdgeEdit.Tests
{
    public class AreaTests
    {
        // Plays the host: a field with the caret at an offset, and the Area over it.
        private static (EditField Field, Area Area, IAcePosition Caret) Open(string text, int caret)
        {
            EditField field = new EditField();
            field.SetText(text);
            field.Select(caret, caret);
            Area area = new Area(field.TextPattern, field.Element);
            return (field, area, area.CaretPosition);
        }

        private static Content Caret()
        {
            return new Content { Data = new Caret() };
        }

        private static Content Text(string str)
        {
            return new Content { Data = new Text { Str = str } };
        }

        private static byte[] Edit(EditType type, params Content[] children)
        {
            // Expected results are wrapped in an Edit with an empty label and the given type, with
            // the pieces around the caret as children.
            Content edit = new Content { Data = new Edit { Label = "", Type = type }, Children = new List<Content>(children) };
            return edit.CreateFlatBuffer();
        }

        private static byte[] Edit(params Content[] children)
        {
            return Edit(EditType.PlainEdit, children);
        }

        /// <summary>
        /// Appends one string per callback in arrival order, so tests can assert on the exact
        /// sequence.
        /// </summary>
        private class Recorder : IAceSelectionCallbacks, IAceEditCallbacks
        {
            public List<string> Events { get; } = new List<string>();

            public void SelectedEvent(ref string text) { Events.Add($"Selected [{text}]"); }
            public void DeselectedEvent(ref string text) { Events.Add($"Deselected [{text}]"); }
            public void PositionChanged() { Events.Add("PositionChanged"); }
            public void TextChanged() { Events.Add("TextChanged"); }
        }

        [Fact]
        public void AreaIsEdgeEditAndReadsItsField()
        {
            Area area = Open("abc", 1).Area;

            Assert.Equal(Ace_Providers.Ace_ProviderEdgeEdit, area.ProviderID);
            // Caret at offset 1 in "abc" sits before 'b', so the character comes back as a Caret
            // followed by Text "b".
            Assert.Equal(Edit(Caret(), Text("b")), area.CaretPosition.GetCharacter());
        }

        [Fact]
        public void CharacterOnALineBreakIsACaretAndAtTheEndNothing()
        {
            // Offset 2 in "ab\ncd" is the line break, which yields a bare Caret with no Edit
            // wrapper. Offset 5 is past the last character, which yields null.
            Assert.Equal(Caret().CreateFlatBuffer(), Open("ab\ncd", 2).Caret.GetCharacter());
            Assert.Null(Open("ab\ncd", 5).Caret.GetCharacter());
        }

        [Fact]
        public void WordLineAndParagraphAreSplitByTheCaret()
        {
            IAcePosition inWord = Open("hello world\nsecond line", 8).Caret;
            // Offset 8 falls between "wo" and "rld" in "world". The word keeps its trailing "\n",
            // and the line and paragraph both end at that break.
            Assert.Equal(Edit(Text("wo"), Caret(), Text("rld\n")), inWord.GetWord());
            Assert.Equal(Edit(Text("hello wo"), Caret(), Text("rld\n")), inWord.GetLine());
            Assert.Equal(Edit(Text("hello wo"), Caret(), Text("rld\n")), inWord.GetParagraph());

            IAcePosition atStart = Open("hello world\nsecond line", 12).Caret;
            // Offset 12 is just after the "\n". The word includes its trailing space, and the last
            // line has no break to keep.
            Assert.Equal(Edit(Caret(), Text("second ")), atStart.GetWord());
            Assert.Equal(Edit(Caret(), Text("second line")), atStart.GetLine());

            // Offset 23 is the text's end, so the word is all before the caret.
            Assert.Equal(Edit(Text("line"), Caret()), Open("hello world\nsecond line", 23).Caret.GetWord());
        }

        [Fact]
        public void PasswordFieldIsAPasswordEdit()
        {
            (EditField field, _, IAcePosition caret) = Open("pw", 0);
            // IsPassword is set after the Area is created, so the Edit type must be read from the
            // field at call time.
            field.IsPassword = true;

            Assert.Equal(Edit(EditType.PasswordEdit, Caret(), Text("p")), caret.GetCharacter());
        }

        [Fact]
        public void SelectedTextIsTheSelectionAndFailsOnACaret()
        {
            (EditField field, _, IAcePosition caret) = Open("hello world", 3);
            // With no selection, SelectedText fails with E_FAIL. unchecked is needed because
            // 0x80004005 exceeds int.MaxValue.
            COMException error = Assert.Throws<COMException>(() => ((IAceSelection)caret).SelectedText);
            Assert.Equal(unchecked((int)0x80004005), error.HResult);

            field.Select(6, 11);
            Assert.Equal("world", ((IAceSelection)caret).SelectedText);
        }

        [Fact]
        public void SecondaryCursorReadsThePriorCharacter()
        {
            // Unlike the caret's GetCharacter, a secondary cursor returns plain Text with no Edit
            // wrapper. At offset 2 the prior character is 'b'.
            IAceCursor inText = Open("abc", 2).Caret.CreateSecondaryCursor();
            Assert.True(inText.MoveToPriorCharacter());
            Assert.Equal(Text("b").CreateFlatBuffer(), inText.GetCharacter());

            IAceCursor atEnd = Open("abc", 3).Caret.CreateSecondaryCursor();
            // At the end of the text, moving back still succeeds and lands on 'c'.
            Assert.True(atEnd.MoveToPriorCharacter());
            Assert.Equal(Text("c").CreateFlatBuffer(), atEnd.GetCharacter());
        }

        [Fact]
        public void SelectionCallbacksGiveTheSelectedAndDeselectedText()
        {
            (EditField field, _, IAcePosition caret) = Open("hello world", 0);
            IAceSelectionCallbacksSetup setup = (IAceSelectionCallbacksSetup)caret;
            Recorder recorder = new Recorder();
            setup.SetSelectionCallbacks(recorder);

            field.Select(0, 5);
            field.Select(0, 8);
            field.Select(0, 3);
            field.Select(3, 3);
            setup.RemoveSelectionCallbacks();
            field.Select(0, 5);

            // Each event carries only the change: 0-5 selects "hello", 0-8 adds " wo", 0-3 drops
            // "lo wo", and collapsing to 3 drops "hel". The Select after removal records nothing.
            Assert.Equal(new[] { "Selected [hello]", "Selected [ wo]", "Deselected [lo wo]", "Deselected [hel]" }, recorder.Events);
            Assert.Throws<ArgumentException>(() => setup.SetSelectionCallbacks(null));
        }

        [Fact]
        public void EditCallbacksGivePositionAndTextChanges()
        {
            (EditField field, _, IAcePosition caret) = Open("hello world", 0);
            IAceEditCallbacksSetup setup = (IAceEditCallbacksSetup)caret;
            Recorder recorder = new Recorder();
            setup.SetEditCallbacks(recorder);
            // The same recorder is registered twice, yet each event is expected once.
            setup.SetEditCallbacks(recorder);

            field.Select(2, 2);
            field.Select(2, 5);
            field.SetText("hi");
            setup.RemoveEditCallbacks();
            field.Select(1, 1);
            field.SetText("hello");

            // The three field changes before removal produce exactly one PositionChanged and one
            // TextChanged, and nothing is recorded after removal.
            Assert.Equal(new[] { "PositionChanged", "TextChanged" }, recorder.Events);
            Assert.Throws<ArgumentException>(() => setup.SetEditCallbacks(null));
        }
    }
}
