/*
 * Builds the flat Ace content buffers that describe text around the caret. CreateAceContentBuffer
 * wraps an Edit node, marked password or plain from the element, around children that
 * AddContentFromRange produces by placing a Caret node before, after or inside the range's text.
 * Without a range only a Caret node is flattened. Position calls it for characters, words, lines
 * and paragraphs.
 */
using AceContent;
using Interop.UIAutomation;
using System;
using System.Collections.Generic;
using UIAExtensions;

namespace EdgeEdit
{
    class ContentGenerator
    {
        static private Content CreateCaret()
        {
            return new Content
            {
                Data = new Caret()
            };
        }

        static private Content CreateStyle(StyleType styleID)
        {
            Style style = new Style();
            style.Type = styleID;

            return new Content
            {
                Data = style
            };
        }

        static private Content CreateEditContent(IUIAutomationElement element)
        {
            Edit edit = new Edit();
            edit.ControlProperties = null;
            edit.Label = "";
            // CurrentIsPassword is an integer flag in the interop layer, so any nonzero value
            // selects PasswordEdit.
            edit.Type = element.CurrentIsPassword != 0 ? EditType.PasswordEdit : EditType.PlainEdit;

            return new Content
            {
                Data = edit
            };
        }

        static private Content CreateTextContent(IUIAutomationTextRange3 range)
        {
            if (range == null)
            {
                return null;
            }

            Text text = new Text();
            text.Str = range.GetText();

            return new Content
            {
                Data = text
            };
        }

        /// <summary>
        /// Orders Text and Caret nodes by comparing the range with the caret range; when the caret
        /// falls strictly inside, the caller's range itself is shortened.
        /// </summary>
        static private List<Content> AddContentFromRange(IUIAutomationTextRange3 range, IUIAutomationTextRange3 caretRange)
        {
            if (range == null)
                throw new Exception("AddContentFromRange expected 'range' not to be null");

            if (caretRange == null)
                throw new Exception("AddContentFromRange expected 'caretRange' not to be null");

            List<Content> contentList = new List<Content>();
            // The range starts at or after the caret, so the caret comes first: a caret just
            // before 'x' gives [Caret, 'x'].
            if (range.CompareStartToEnd(caretRange) >= 0)
            {
                contentList.Add(CreateCaret());
                contentList.Add(CreateTextContent(range));
            }
            else
            {
                int retComp = range.CompareEndToStart(caretRange);
                // The range ends at or before the caret, so the text comes first, with a Caret
                // only when the range ends exactly at it; a caret further on is left out.
                if (retComp <= 0)
                {
                    contentList.Add(CreateTextContent(range));
                    if (retComp == 0)
                        contentList.Add(CreateCaret());
                }
                else
                {
                    // The caret is inside: a clone keeps the far side and both are trimmed to the
                    // caret, so 'hello' with the caret after 'he' yields ['he', Caret, 'llo'].
                    IUIAutomationTextRange3 otherSide = range.CloneOrThrow();
                    range.MoveEndToStart(caretRange);
                    otherSide.MoveStartToEnd(caretRange);

                    contentList.Add(CreateTextContent(range));
                    contentList.Add(CreateCaret());
                    contentList.Add(CreateTextContent(otherSide));
                }
            }

            return contentList;
        }

        static private byte[] CreateEmptyAceContentBuffer()
        {
            Content caret = CreateCaret();
            return caret.CreateFlatBuffer();
        }

        static public byte[] CreateAceContentBuffer(IUIAutomationElement element, IUIAutomationTextRange3 range, IUIAutomationTextRange3 caretRange)
        {
            // A missing element or caret range yields null, while a missing text range still
            // reports the caret alone.
            if (element == null) return null;
            if (caretRange == null) return null;

            if (range == null)
            {
                return CreateEmptyAceContentBuffer();
            }

            Content editContent = CreateEditContent(element);
            editContent.Children = AddContentFromRange(range, caretRange);

            return editContent.CreateFlatBuffer();
        }
    }
}
