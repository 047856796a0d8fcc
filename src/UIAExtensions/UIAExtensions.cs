/*
 * Extension methods over the UI Automation COM interop that add enum-typed cache setup, pattern
 * lookup, element actions and caret-style text navigation. Element helpers read either live
 * (Current) values or cached values; the cached ones only give meaningful answers when the element
 * was fetched with a cache request that already named the property or pattern, which AddProperty
 * and AddPattern set up. Text navigation treats a range as an empty caret: each move shifts it by
 * a text unit, scrolls it into view when its first character has no bounding box, then collapses
 * its end onto its start. A single shared CUIAutomation instance supplies the true condition used
 * for child caching and the mixed-attribute sentinel used for style lookups.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Interop.Ace;
using Interop.UIAutomation;

namespace UIAExtensions
{
    internal static class UIAExtensions
    {
        /// <summary>
        /// Created once when the class is first used and shared by every method here; it is only
        /// used to build conditions and to read the reserved mixed-attribute sentinel, not to
        /// locate elements.
        /// </summary>
        private static readonly CUIAutomation m_UIA = new CUIAutomation();

        /// <summary>
        /// Registers each enum property ID with the request by casting it to its integer UIA ID. A
        /// null request is silently ignored, so the caller gets no error and later cached reads of
        /// these properties will not be populated.
        /// </summary>
        public static void AddProperties(this IUIAutomationCacheRequest cacheRequest, params UIAConstants.UIAPropertyID[] properties)
        {
            if (cacheRequest == null)
            {
                return;
            }

            foreach (UIAConstants.UIAPropertyID uiaPropertyID in properties)
            {
                AddProperty(cacheRequest, uiaPropertyID);
            }
        }

        /// <summary>
        /// Casts the enum to the raw integer property ID the COM interface expects, e.g.
        /// IsKeyboardFocusable becomes its UIA property number, and does nothing for a null
        /// request.
        /// </summary>
        public static void AddProperty(this IUIAutomationCacheRequest cacheRequest, UIAConstants.UIAPropertyID propertyID)
        {
            if (cacheRequest == null)
            {
                return;
            }

            cacheRequest.AddProperty((int)propertyID);
        }

        /// <summary>
        /// Same as AddProperties but for control patterns; cached pattern reads such as those in
        /// Click and Invoke return nothing unless the pattern was added here before the element was
        /// fetched.
        /// </summary>
        public static void AddPatterns(this IUIAutomationCacheRequest cacheRequest, params UIAConstants.UIAPatternID[] patterns)
        {
            if (cacheRequest == null)
            {
                return;
            }

            foreach (UIAConstants.UIAPatternID uiaPatternID in patterns)
            {
                AddPattern(cacheRequest, uiaPatternID);
            }
        }

        /// <summary>
        /// Casts the enum to the integer pattern ID; a null request is ignored rather than
        /// reported.
        /// </summary>
        public static void AddPattern(this IUIAutomationCacheRequest cacheRequest, UIAConstants.UIAPatternID patternID)
        {
            if (cacheRequest == null)
            {
                return;
            }

            cacheRequest.AddPattern((int)patternID);
        }

        /// <summary>
        /// An iterator, so nothing runs, not even the null check or the cache rebuild, until the
        /// caller starts enumerating. It yields nothing when the element is null or when no cached
        /// children could be built.
        /// </summary>
        public static IEnumerable<IUIAutomationElement> IterateCachedChildren(this IUIAutomationElement element, IUIAutomationCacheRequest cacheRequest)
        {
            if (element == null)
            {
                yield break;
            }

            // Resolves to the private two-argument extension below, which rebuilds the cache with
            // a children scope, not to the parameterless COM method.
            IUIAutomationElementArray array = element.GetCachedChildren(cacheRequest);

            if (array == null)
            {
                yield break;
            }

            foreach (IUIAutomationElement child in array.Iterate())
            {
                yield return child;
            }
        }

        /// <summary>
        /// Works on a clone so the caller's request keeps its own scope and filter and can be
        /// reused for other lookups.
        /// </summary>
        private static IUIAutomationCacheRequest? CreateCacheRequestForAllChildren(IUIAutomationCacheRequest? originalCacheRequest)
        {
            IUIAutomationCacheRequest? clone = originalCacheRequest?.Clone();

            if (clone == null)
            {
                return null;
            }

            // Children scope makes BuildUpdatedCache fetch the immediate children along with the
            // element, which GetCachedChildren then reads.
            clone.TreeScope = TreeScope.TreeScope_Children;
            // A true condition removes any view filter the original request had, so every child is
            // cached rather than only control or content elements.
            clone.TreeFilter = m_UIA.CreateTrueCondition();
            return clone;
        }

        /// <summary>
        /// Returns null when the element is null or the request could not be cloned; otherwise it
        /// asks UIA for a fresh cached copy of the element and returns that copy's cached children.
        /// </summary>
        private static IUIAutomationElementArray? GetCachedChildren(this IUIAutomationElement? element, IUIAutomationCacheRequest? cacheRequest)
        {
            if (element == null)
            {
                return null;
            }

            IUIAutomationCacheRequest? modifiedCacheRequest = CreateCacheRequestForAllChildren(cacheRequest);

            if (modifiedCacheRequest == null)
            {
                return null;
            }

            // BuildUpdatedCache returns a new element object carrying the new cache; the original
            // element's cache is left as it was, which is why children are read from
            // cachedElement.
            IUIAutomationElement cachedElement = element.BuildUpdatedCache(modifiedCacheRequest);
            return cachedElement?.GetCachedChildren();
        }

        /// <summary>
        /// Reads the live availability property instead of the cache, so it works on elements
        /// fetched without a cache request but costs a cross-process call each time.
        /// </summary>
        private static bool IsTextChildPatternAvailable(this IUIAutomationElement element)
        {
            return element.GetCurrentPropertyValue((int)UIAConstants.UIAPropertyID.IsTextChildPatternAvailable);
        }

        /// <summary>
        /// Checks availability first and only then asks for the live pattern, returning null if
        /// either step fails or the returned object is not a text child pattern.
        /// </summary>
        public static IUIAutomationTextChildPattern? GetTextChildPattern(this IUIAutomationElement element)
        {
            return (!IsTextChildPatternAvailable(element)) ? null : element.GetCurrentPattern((int)UIAConstants.UIAPatternID.TextChild) as IUIAutomationTextChildPattern;
        }

        /// <summary>
        /// Live query, like the text child check; no cache request is needed.
        /// </summary>
        public static bool IsTextPatternAvailable(this IUIAutomationElement element)
        {
            return element.GetCurrentPropertyValue((int)UIAConstants.UIAPropertyID.IsTextPatternAvailable);
        }

        /// <summary>
        /// Returns the element's own live text pattern, or null when the element does not support
        /// it.
        /// </summary>
        private static IUIAutomationTextPattern? GetTextPattern(this IUIAutomationElement element)
        {
            return (!IsTextPatternAvailable(element)) ? null : element.GetCurrentPattern((int)UIAConstants.UIAPatternID.Text) as IUIAutomationTextPattern;
        }

        /// <summary>
        /// Searches outward for a text pattern in three steps: the element itself, then the text
        /// container named by a text child pattern, then the cached parent, recursing each time.
        /// The search stops at the first pattern found or returns null once GetCachedParent gives
        /// no parent, so it only climbs as far as the cache holds parents.
        /// </summary>
        public static IUIAutomationTextPattern? FindTextPattern(this IUIAutomationElement element)
        {
            if (element == null)
            {
                return null;
            }

            // if the element itself is a text pattern holder, then return it
            IUIAutomationTextPattern? pattern = element.GetTextPattern();

            if (pattern != null)
            {
                return pattern;
            }

            // if the element is a text child pattern holder, retrieve the containing 
            // element and start again with it
            IUIAutomationTextChildPattern? textChildPattern = element.GetTextChildPattern();

            if ((textChildPattern != null) && (textChildPattern.TextContainer != null))
            {
                return textChildPattern.TextContainer.FindTextPattern();
            }

            // if the element does not provide access to a text pattern, then start checking the element's ancestors
            // using cached parents
            IUIAutomationElement? elementParent = element.GetCachedParent();
            return (elementParent == null) ? null : elementParent.FindTextPattern();
        }

        /// <summary>
        /// Live query of whether the element supports the Value pattern.
        /// </summary>
        public static bool IsValuePatternAvailable(this IUIAutomationElement element)
        {
            return element.GetCurrentPropertyValue((int)UIAConstants.UIAPropertyID.IsValuePatternAvailable);
        }

        /// <summary>
        /// Returns null unless the live availability check passes and the fetched pattern really is
        /// a value pattern.
        /// </summary>
        public static IUIAutomationValuePattern? GetValuePattern(this IUIAutomationElement element)
        {
            return (!IsValuePatternAvailable(element)) ? null : element.GetCurrentPattern((int)UIAConstants.UIAPatternID.Value) as IUIAutomationValuePattern;
        }

        /// <summary>
        /// Wraps FindTextPattern for callers that cannot proceed without a text pattern; a null
        /// element also ends up here as an exception because FindTextPattern returns null for it.
        /// </summary>
        public static IUIAutomationTextPattern FindTextPatternOrThrow(this IUIAutomationElement element)
        {
            IUIAutomationTextPattern? textPattern = element.FindTextPattern();

            if (textPattern == null)
            {
                throw new Exception("Unable to get text pattern from enclosing element");
            }

            return textPattern;
        }

        /// <summary>
        /// Reads the cached keyboard-focusable flag, so IsKeyboardFocusable must be in the cache
        /// request the element was fetched with; a null element counts as not focusable.
        /// </summary>
        public static bool IsFocusable(this IUIAutomationElement? element)
        {
            if (element == null)
            {
                return false;
            }

            return element.GetCachedPropertyValue((int)UIAConstants.UIAPropertyID.IsKeyboardFocusable);
        }

        /// <summary>
        /// Cached read of grid item support; null elements report false.
        /// </summary>
        public static bool IsGridItemPatternAvailable(this IUIAutomationElement? element)
        {
            if (element == null)
            {
                return false;
            }

            return element.GetCachedPropertyValue((int)UIAConstants.UIAPropertyID.IsGridItemPatternAvailable);
        }

        /// <summary>
        /// Cached read of invoke support; Invoke relies on this before fetching the cached pattern.
        /// </summary>
        public static bool IsInvokePatternAvailable(this IUIAutomationElement? element)
        {
            if (element == null)
            {
                return false;
            }

            return element.GetCachedPropertyValue((int)UIAConstants.UIAPropertyID.IsInvokePatternAvailable);
        }

        /// <summary>
        /// Throws for a null element but returns false when the element cannot be invoked, either
        /// because the cached availability flag is false or because the cached Invoke pattern is
        /// missing. True means the invoke call was made, not that the target reacted.
        /// </summary>
        public static bool Invoke(this IUIAutomationElement? element)
        {
            if (element == null)
            {
                throw new Exception("Expected element not to be null");
            }

            if (!IsInvokePatternAvailable(element))
            {
                return false;
            }

            IUIAutomationInvokePattern? invokePattern = element.GetCachedPattern((int)UIAConstants.UIAPatternID.Invoke) as IUIAutomationInvokePattern;

            if (invokePattern == null)
            {
                return false;
            }

            invokePattern.Invoke();
            return true;
        }

        /// <summary>
        /// Joins the cached name and cached localized control type with a space; e.g. name "OK" and
        /// type "button" give "OK button". Both values must be in the cache request.
        /// </summary>
        public static string? GetSimpleDescription(this IUIAutomationElement element)
        {
            string? simpleDescription = $"{element.CachedName} {element.CachedLocalizedControlType}";

            if (simpleDescription == null)
            {
                return null;
            }

            if (simpleDescription.IsEmpty())
            {
                return null;
            }

            return simpleDescription;
        }

        /// <summary>
        /// Same format as GetSimpleDescription but read live, so it works on elements with no cache
        /// at the price of two cross-process calls.
        /// </summary>
        public static string? GetSimpleDescriptionNoCache(this IUIAutomationElement element)
        {
            string? simpleDescription = $"{element.CurrentName} {element.CurrentLocalizedControlType}";

            if (simpleDescription == null)
            {
                return null;
            }

            if (simpleDescription.IsEmpty())
            {
                return null;
            }

            return simpleDescription;
        }

        /// <summary>
        /// Renders each runtime ID component in brackets, e.g. an ID of {42, 7, 3} becomes
        /// "[42][7][3]". A null element or null ID gives an empty string, so callers comparing
        /// these strings should not treat two empty results as the same element.
        /// </summary>
        public static string GetRuntimeIDAsString(this IUIAutomationElement? element)
        {
            if (element == null)
            {
                return "";
            }

            Array? runtimeId = element.GetRuntimeId();

            if (runtimeId == null)
            {
                return "";
            }

            string runtimeString = "";

            foreach (var o in runtimeId)
            {
                runtimeString += $"[{o}]";
            }

            return runtimeString;
        }

        /// <summary>
        /// Cached read; IsTogglePatternAvailable must be in the element's cache request.
        /// </summary>
        public static bool IsTogglePatternAvailable(this IUIAutomationElement element)
        {
            return element.GetCachedPropertyValue((int)UIAConstants.UIAPropertyID.IsTogglePatternAvailable);
        }

        /// <summary>
        /// Cached read of selection container support.
        /// </summary>
        public static bool IsSelectionPatternAvailable(this IUIAutomationElement element)
        {
            return element.GetCachedPropertyValue((int)UIAConstants.UIAPropertyID.IsSelectionPatternAvailable);
        }

        /// <summary>
        /// Cached read of selection item support.
        /// </summary>
        public static bool IsSelectionItemPatternAvailable(this IUIAutomationElement element)
        {
            return element.GetCachedPropertyValue((int)UIAConstants.UIAPropertyID.IsSelectionItemPatternAvailable);
        }

        /// <summary>
        /// Enum-typed wrapper that returns null for a null element; the pattern itself is only
        /// present if it was named in the cache request.
        /// </summary>
        public static object? GetCachedPattern(this IUIAutomationElement? element, UIAConstants.UIAPatternID patternID)
        {
            if (element == null)
            {
                return null;
            }

            return element.GetCachedPattern((int)patternID);
        }

        /// <summary>
        /// Returns false when the element is null or does not implement IUIAutomationElement3;
        /// otherwise it tests the cached ARIA properties string, which must have been cached for
        /// the result to mean anything.
        /// </summary>
        public static bool CachedHasAriaLabel(this IUIAutomationElement? element)
        {
            if (element == null)
            {
                return false;
            }

            var element3 = element as IUIAutomationElement3;

            if (element3 == null)
            {
                return false;
            }

            return IsLabelInAriaProperties(element3.CachedAriaProperties);
        }

        /// <summary>
        /// Null or empty property strings count as having no label.
        /// </summary>
        private static bool IsLabelInAriaProperties(string? ariaProperties)
        {
            if (ariaProperties.IsEmpty())
            {
                return false;
            }

            // look for "label" or "labeledby" either alone or at the start of a sequence of one of more aria properties
            var match = Regex.Match(ariaProperties, @"label\s*=|labeledby\s*=", RegexOptions.IgnoreCase);
            // Matches the pattern anywhere in the string and ignores case, e.g.
            // "checked=true;Label=Save" matches.
            return match.Success;
        }

        /// <summary>
        /// Picks one action in priority order: toggle if a cached toggle pattern exists, else
        /// select if a cached selection item pattern exists, else focus (when the cached flag
        /// allows) and invoke. Only the first applicable step runs, and the result of Invoke is
        /// ignored, so an element supporting none of these is silently left alone.
        /// </summary>
        public static void Click(this IUIAutomationElement element)
        {
            if (element == null)
            {
                return;
            }

            IUIAutomationTogglePattern? togglePattern = element.GetCachedPattern(UIAConstants.UIAPatternID.Toggle) as IUIAutomationTogglePattern;

            if (togglePattern != null)
            {
                togglePattern.Toggle();
                return;
            }

            IUIAutomationSelectionItemPattern? selectPattern = element.GetCachedPattern(UIAConstants.UIAPatternID.SelectionItem) as IUIAutomationSelectionItemPattern;

            if (selectPattern != null)
            {
                selectPattern.Select();
                return;
            }

            // Focus is set before invoking so that any focus-dependent reaction to the invoke
            // happens on this element.
            if (element.IsFocusable())
            {
                element.SetFocus();
            }

            element.Invoke();
        }

        /// <summary>
        /// Only null and zero length count as empty; a string of spaces is not empty.
        /// </summary>
        public static bool IsEmpty(this string? s)
        {
            if (s == null)
            {
                return true;
            }

            return s.Length < 1;
        }

        /// <summary>
        /// Exact negation of IsEmpty, so whitespace-only strings count as not empty.
        /// </summary>
        public static bool IsNotEmpty(this string? s)
        {
            return !IsEmpty(s);
        }

        public static void Clear(this string? s)
        {
            if (s == null)
            {
                return;
            }

            s = "";
        }

        /// <summary>
        /// Builds a descriptive string for a range rather than its plain text: when the range has
        /// no children it returns the range text with a prefix, otherwise it appends, per child,
        /// either the text of that child's range plus its live control type, or the child's live
        /// name and type when the child's range text is empty, with fixed markers for null children
        /// and for children that yield no range.
        /// </summary>
        private static string GetText(this IUIAutomationTextPattern textPattern, IUIAutomationTextRange range)
        {
            if (range == null)
            {
                return "there's no range";
            }

            IUIAutomationElementArray? children = range.GetChildren();

            if ((children == null) || (children.Length < 1))
            {
                return "no children, " + range.GetText();
            }

            string text = "";

            for (int i = 0; i < children.Length; i++)
            {
                IUIAutomationElement? child = children.GetElement(i);

                if (child == null)
                {
                    text += " null child ";
                    continue;
                }

                IUIAutomationTextRange? rangeFromChild = textPattern.RangeFromChild(child);

                if (rangeFromChild == null)
                {
                    text += " no range from child";
                    continue;
                }

                string? rangeText = rangeFromChild.GetText();

                if ((rangeText == null) || (rangeText.IsEmpty()))
                {
                    text += " name " + child.CurrentName + ", " + child.CurrentLocalizedControlType;
                    continue;
                }

                text += " from range" + rangeText + " " + child.CurrentLocalizedControlType;
            }

            return text;
        }

        /// <summary>
        /// Throws for a null pattern, a null element, or when RangeFromChild returns a range that
        /// is null or not an IUIAutomationTextRange3, so callers always get a usable range3.
        /// </summary>
        public static IUIAutomationTextRange3 RangeFromChildOrThrow(this IUIAutomationTextPattern? textPattern, IUIAutomationElement? element)
        {
            if (textPattern == null)
            {
                throw new Exception("Expected textPattern not to be null");
            }

            if (element == null)
            {
                throw new Exception("Expected element not to be null");
            }

            IUIAutomationTextRange3? range = textPattern.RangeFromChild(element) as IUIAutomationTextRange3;

            if (range == null)
            {
                throw new Exception("textPattern.RangeFromChild( e ) returned a null range");
            }

            return range;
        }

        /// <summary>
        /// Passing -1 asks UIA for the whole text of the range with no length limit.
        /// </summary>
        public static string GetText(this IUIAutomationTextRange range)
        {
            return range.GetText(-1);
        }

        /// <summary>
        /// Text consisting only of whitespace counts as not visible, e.g. " \n" trims to length 0
        /// and gives false.
        /// </summary>
        public static bool HasVisibleText(this IUIAutomationTextRange3? range)
        {
            if (range == null)
            {
                return false;
            }

            string? rangeText = range.GetText();

            if (rangeText == null)
            {
                return false;
            }

            return (rangeText.Trim().Length > 0);
        }

        /// <summary>
        /// A range whose end is at or before its own start holds no text; that is the collapsed
        /// caret state the navigation methods leave ranges in.
        /// </summary>
        public static bool IsDegenerate(this IUIAutomationTextRange range)
        {
            return CompareEndToStart(range, range) <= 0;
        }

        /// <summary>
        /// Moves the range by distance units, scrolls it into view, then collapses it to its start
        /// so it acts as a caret. A zero distance or null range returns false without touching the
        /// range; otherwise the result is true when UIA reported moving at least one unit, e.g.
        /// moving one line forward on the last line returns false.
        /// </summary>
        private static bool MoveEx(this IUIAutomationTextRange range, TextUnit textUnit, int distance)
        {
            if (range == null)
            {
                return false;
            }

            if (distance == 0)
            {
                return false;
            }

            int moveCount = range.Move(textUnit, distance);
            // Backward moves align the scrolled text to the top of the view; forward moves pass 0
            // for bottom alignment.
            EnsureVisible(range, (distance <= 0));
            // Collapsing after the move keeps later moves and comparisons working from a single
            // caret position even if Move left the range spanning a unit.
            MoveEndToStart(range);
            return moveCount != 0;
        }

        /// <summary>
        /// Works on a clone expanded to one character so the check looks at the character at the
        /// range start without changing the caller's range; only the caller's range is scrolled,
        /// and only when that character has no on-screen box.
        /// </summary>
        public static void EnsureVisible(this IUIAutomationTextRange range, bool alignToTopIfScrolled)
        {
            IUIAutomationTextRange clone = CloneOrThrow(range);
            clone.ExpandToEnclosingUnit(TextUnit.TextUnit_Character);

            if (IsOffscreen(clone))
            {
                range.ScrollIntoView(alignToTopIfScrolled ? 1 : 0);
            }
        }

        /// <summary>
        /// Casting to IUIAutomationTextRange3 selects the overload below; a range that does not
        /// implement that interface becomes null there and produces the "Expected range not to be
        /// null" exception.
        /// </summary>
        public static IUIAutomationTextRange CloneOrThrow(this IUIAutomationTextRange range)
        {
            return CloneOrThrow(range as IUIAutomationTextRange3);
        }

        /// <summary>
        /// Treats an all-zero rectangle, which GetRect also returns when UIA gives no bounding
        /// boxes, as off screen; a null range is reported as on screen.
        /// </summary>
        public static bool IsOffscreen(this IUIAutomationTextRange? range)
        {
            if (range == null)
            {
                return false;
            }

            tagRECT rect = range.GetRect();
            return ((rect.left == 0) && (rect.right == 0) && (rect.top == 0) && (rect.bottom == 0));
        }

        /// <summary>
        /// UIA returns bounding boxes as a flat array of doubles, four per line: left, top, width,
        /// height. Only the first box is used, converted to edges and truncated to int; e.g. [10.0,
        /// 20.0, 100.0, 15.0] gives left 10, top 20, right 110, bottom 35. Fewer than four values
        /// or a null range give an all-zero rectangle.
        /// </summary>
        public static tagRECT GetRect(this IUIAutomationTextRange? range)
        {
            if (range == null)
            {
                return new tagRECT();
            }

            Array? rects = range.GetBoundingRectangles();

            if (rects.Length < 4)
            {
                return new tagRECT();
            }

            tagRECT rect = new tagRECT();
            rect.left = (int)(double)rects.GetValue(0);
            rect.top = (int)(double)rects.GetValue(1);
            rect.right = rect.left + (int)(double)rects.GetValue(2);
            rect.bottom = rect.top + (int)(double)rects.GetValue(3);
            return rect;
        }

        /// <summary>
        /// Each Next/Prior method below is MoveEx with a fixed unit and a distance of +1 or -1, so
        /// all of them scroll and collapse the range and return whether it actually moved.
        /// </summary>
        public static bool NextCharacter(this IUIAutomationTextRange range)
        {
            return MoveEx(range, TextUnit.TextUnit_Character, 1);
        }

        public static bool PriorCharacter(this IUIAutomationTextRange range)
        {
            return MoveEx(range, TextUnit.TextUnit_Character, -1);
        }

        public static bool NextWord(this IUIAutomationTextRange range)
        {
            return MoveEx(range, TextUnit.TextUnit_Word, 1);
        }

        public static bool PriorWord(this IUIAutomationTextRange range)
        {
            return MoveEx(range, TextUnit.TextUnit_Word, -1);
        }

        public static bool NextLine(this IUIAutomationTextRange range)
        {
            return MoveEx(range, TextUnit.TextUnit_Line, 1);
        }

        public static bool PriorLine(this IUIAutomationTextRange range)
        {
            return MoveEx(range, TextUnit.TextUnit_Line, -1);
        }

        /// <summary>
        /// Expands to the whole current line and collapses onto its start; it returns true even on
        /// an empty line, where the range is left as the expanded, empty line.
        /// </summary>
        public static bool BeginningOfLine(this IUIAutomationTextRange range)
        {
            if (range == null)
            {
                return false;
            }

            // Expanding changes the caller's range in place, which is why every return path below
            // leaves it on this line.
            range.ExpandToEnclosingUnit(TextUnit.TextUnit_Line);

            if (range.IsDegenerate())
            {
                // if empty line, we don't actually move
                return true;
            }

            range.MoveEndToStart();

            return true;
        }

        /// <summary>
        /// Expands to the current line, collapses onto the line's end, then steps back one
        /// character so the caret sits on the last character rather than after it. The backward
        /// step goes through MoveEx, so it may also scroll the view.
        /// </summary>
        public static bool EndOfLine(this IUIAutomationTextRange range)
        {
            if (range == null)
            {
                return false;
            }

            range.ExpandToEnclosingUnit(TextUnit.TextUnit_Line);

            if (range.IsDegenerate())
            {
                // if empty line, we don't actually move
                return true;
            }

            // Moving the start to the end collapses the range just past the line, which usually
            // means after its line break; PriorCharacter then brings it back onto the line.
            range.MoveStartToEnd();
            range.PriorCharacter();
            return true;
        }

        public static bool NextParagraph(this IUIAutomationTextRange range)
        {
            return MoveEx(range, TextUnit.TextUnit_Paragraph, 1);
        }

        public static bool PriorParagraph(this IUIAutomationTextRange range)
        {
            return MoveEx(range, TextUnit.TextUnit_Paragraph, -1);
        }

        /// <summary>
        /// A page is taken to be 25 lines; like the other moves, the result is true as long as at
        /// least one line was moved.
        /// </summary>
        public static bool NextPage(this IUIAutomationTextRange range)
        {
            return range.MoveEx(TextUnit.TextUnit_Line, 25);
        }

        public static bool PriorPage(this IUIAutomationTextRange range)
        {
            return range.MoveEx(TextUnit.TextUnit_Line, -25);
        }

        /// <summary>
        /// The four Compare methods return CompareEndpoints' sign convention: negative when r1's
        /// chosen endpoint is before r2's, zero when equal, positive when after. Null arguments
        /// throw instead of returning a value.
        /// </summary>
        public static int CompareStartToStart(this IUIAutomationTextRange r1, IUIAutomationTextRange r2)
        {
            if (r1 == null)
            {
                throw new Exception("Expected r1 not to be null");
            }

            if (r2 == null)
            {
                throw new Exception("Expected r2 not to be null");
            }

            return r1.CompareEndpoints(TextPatternRangeEndpoint.TextPatternRangeEndpoint_Start, r2, TextPatternRangeEndpoint.TextPatternRangeEndpoint_Start);
        }

        public static int CompareStartToEnd(this IUIAutomationTextRange r1, IUIAutomationTextRange r2)
        {
            if (r1 == null)
            {
                throw new Exception("Expected r1 not to be null");
            }

            if (r2 == null)
            {
                throw new Exception("Expected r2 not to be null");
            }

            return r1.CompareEndpoints(TextPatternRangeEndpoint.TextPatternRangeEndpoint_Start, r2, TextPatternRangeEndpoint.TextPatternRangeEndpoint_End);
        }

        public static int CompareEndToStart(this IUIAutomationTextRange r1, IUIAutomationTextRange r2)
        {
            if (r1 == null)
            {
                throw new Exception("Expected r1 not to be null");
            }

            if (r2 == null)
            {
                throw new Exception("Expected r2 not to be null");
            }

            return r1.CompareEndpoints(TextPatternRangeEndpoint.TextPatternRangeEndpoint_End, r2, TextPatternRangeEndpoint.TextPatternRangeEndpoint_Start);
        }

        public static int CompareEndToEnd(this IUIAutomationTextRange r1, IUIAutomationTextRange r2)
        {
            if (r1 == null)
            {
                throw new Exception("Expected r1 not to be null");
            }

            if (r2 == null)
            {
                throw new Exception("Expected r2 not to be null");
            }

            return r1.CompareEndpoints(TextPatternRangeEndpoint.TextPatternRangeEndpoint_End, r2, TextPatternRangeEndpoint.TextPatternRangeEndpoint_End);
        }

        /// <summary>
        /// Equal only when both the ends and the starts match; a null other range gives false,
        /// while a null range throws.
        /// </summary>
        public static bool IsIdenticalRange(this IUIAutomationTextRange3 range, IUIAutomationTextRange3 otherRange)
        {
            if (range == null)
            {
                throw new Exception("IsSameRange expected 'range' not to be null");
            }

            if (otherRange == null) // not actually an error, a missing range is simply not the same range
            {
                return false;
            }

            return (CompareEndToEnd(range, otherRange) == 0) && (CompareStartToStart(range, otherRange) == 0);
        }

        /// <summary>
        /// MoveEndpointByRange sets r1's start to r2's start; r2 is not changed.
        /// </summary>
        public static void MoveStartToStart(this IUIAutomationTextRange r1, IUIAutomationTextRange r2)
        {
            if (r1 == null)
            {
                throw new Exception("Expected r1 not to be null");
            }

            if (r2 == null)
            {
                throw new Exception("Expected r2 not to be null");
            }

            r1.MoveEndpointByRange(TextPatternRangeEndpoint.TextPatternRangeEndpoint_Start, r2, TextPatternRangeEndpoint.TextPatternRangeEndpoint_Start);
        }

        /// <summary>
        /// Collapses the range onto its own end.
        /// </summary>
        public static void MoveStartToEnd(this IUIAutomationTextRange? range)
        {
            if (range == null)
            {
                return;
            }

            range.MoveStartToEnd(range);
        }

        public static void MoveStartToEnd(this IUIAutomationTextRange r1, IUIAutomationTextRange r2)
        {
            if (r1 == null)
            {
                throw new Exception("Expected r1 not to be null");
            }

            if (r2 == null)
            {
                throw new Exception("Expected r2 not to be null");
            }

            r1.MoveEndpointByRange(TextPatternRangeEndpoint.TextPatternRangeEndpoint_Start, r2, TextPatternRangeEndpoint.TextPatternRangeEndpoint_End);
        }

        /// <summary>
        /// Collapses the range onto its own start, which is how MoveEx and BeginningOfLine turn a
        /// range into a caret.
        /// </summary>
        public static void MoveEndToStart(this IUIAutomationTextRange? range)
        {
            if (range == null)
            {
                return;
            }

            range.MoveEndToStart(range);
        }

        public static void MoveEndToStart(this IUIAutomationTextRange r1, IUIAutomationTextRange r2)
        {
            if (r1 == null)
            {
                throw new Exception("Expected r1 not to be null");
            }

            if (r2 == null)
            {
                throw new Exception("Expected r2 not to be null");
            }

            r1.MoveEndpointByRange(TextPatternRangeEndpoint.TextPatternRangeEndpoint_End, r2, TextPatternRangeEndpoint.TextPatternRangeEndpoint_Start);
        }

        public static void MoveEndToEnd(this IUIAutomationTextRange r1, IUIAutomationTextRange r2)
        {
            if (r1 == null)
            {
                throw new Exception("Expected r1 not to be null");
            }

            if (r2 == null)
            {
                throw new Exception("Expected r2 not to be null");
            }

            r1.MoveEndpointByRange(TextPatternRangeEndpoint.TextPatternRangeEndpoint_End, r2, TextPatternRangeEndpoint.TextPatternRangeEndpoint_End);
        }

        /// <summary>
        /// Sets the start first and then the end, so r1 ends up covering exactly r2's span even if
        /// moving the start past r1's old end had pulled that end along.
        /// </summary>
        public static void MoveToRange(this IUIAutomationTextRange r1, IUIAutomationTextRange r2)
        {
            if (r1 == null)
            {
                throw new Exception("Expected r1 not to be null");
            }

            if (r2 == null)
            {
                throw new Exception("Expected r2 not to be null");
            }

            r1.MoveStartToStart(r2);
            r1.MoveEndToEnd(r2);
        }

        /// <summary>
        /// Enum-typed wrapper that returns null for a null range; the result can also be the UIA
        /// mixed-attribute sentinel or a not-supported value, which callers must handle as
        /// GetStyleID does.
        /// </summary>
        public static object? GetAttributeValue(this IUIAutomationTextRange? range, UIAConstants.UIATextAttributeID attributeID)
        {
            if (range == null)
            {
                return null;
            }

            return range.GetAttributeValue((int)attributeID);
        }

        /// <summary>
        ///   UIA method for getting the style for the range
        ///   TextRange.GetAttributeValue(int TextAttributeId attributeId) with attributeId set to StyleId
        ///   The style is an Id which reflects a rich set of style attributes such as font, color, and emphasis
        /// </summary>
        /// <param name="range"></param>
        public static UIAConstants.UIAStyleID? GetStyleID(this IUIAutomationTextRange? range)
        {
            // A null range is reported as the normal style, while the checks below report null, so
            // null means the style could not be determined for an existing range.
            if (range == null)
            {
                return UIAConstants.UIAStyleID.Normal;
            }

            object? attributeValue = range.GetAttributeValue(UIAConstants.UIATextAttributeID.StyleId);

            if (attributeValue == null)
            {
                return null;
            }

            // Identity comparison with the shared sentinel object UIA returns when the range spans
            // more than one style.
            if (attributeValue == m_UIA.ReservedMixedAttributeValue)
            {
                return null;
            }

            // Any non-integer value, such as the not-supported sentinel, also yields null rather
            // than a style.
            if (attributeValue is not int)
            {
                return null;
            }

            return (UIAConstants.UIAStyleID)attributeValue;
        }

        /// <summary>
        /// An iterator, so the null checks and the child fetch only run once enumeration begins,
        /// not when the method is called. Each child comes back with the properties and patterns of
        /// the given cache request already cached.
        /// </summary>
        public static IEnumerable<IUIAutomationElement> IterateChildrenBuildCache(this IUIAutomationTextRange3? range, IUIAutomationCacheRequest? cacheRequest)
        {
            if (range == null)
            {
                throw new Exception("Expected range parameter not to be null");
            }

            if (cacheRequest == null)
            {
                throw new Exception("Expected cacheRequest not to be null");
            }

            IUIAutomationElementArray? children = range.GetChildrenBuildCache(cacheRequest);

            if (children == null)
            {
                yield break;
            }

            for (int i = 0; i < children.Length; i++)
            {
                yield return children.GetElement(i);
            }
        }

        /// <summary>
        /// Unlike the iterator above this method throws at call time for null arguments; it fetches
        /// all children with the cache request and returns the first one, or null when there are
        /// none.
        /// </summary>
        public static IUIAutomationElement? GetFirstChildBuildCache(this IUIAutomationTextRange3 range, IUIAutomationCacheRequest? cacheRequest)
        {
            if (range == null)
            {
                throw new Exception("Expected range parameter not to be null");
            }

            if (cacheRequest == null)
            {
                throw new Exception("Expected cacheRequest not to be null");
            }

            IUIAutomationElementArray? children = range.GetChildrenBuildCache(cacheRequest);

            if ((children == null) || (children.Length < 1))
            {
                return null;
            }

            return children.GetElement(0);
        }

        /// <summary>
        /// Returns true when the two ranges overlap by some amount: range must start before
        /// otherRange ends and end after otherRange starts. E.g. range covering positions 5 to 10
        /// and otherRange 8 to 20 gives true, while ranges that only touch at one point give false.
        /// </summary>
        public static bool IsWithin(this IUIAutomationTextRange3 range, IUIAutomationTextRange3 otherRange)
        {
            if (range == null)
            {
                throw new Exception("Expected range not to be null");
            }

            if (otherRange == null)
            {
                throw new Exception("Expected otherRange not to be null");
            }

            if (range.CompareStartToEnd(otherRange) >= 0)
            {
                return false;
            }

            if (range.CompareEndToStart(otherRange) <= 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Throws rather than returning null, for both a null range and a range with no enclosing
        /// element.
        /// </summary>
        public static IUIAutomationElement GetEnclosingElementOrThrow(this IUIAutomationTextRange3 range)
        {
            if (range == null)
            {
                throw new Exception("ExpectedRangeNot to be null");
            }

            IUIAutomationElement? element = range.GetEnclosingElement();

            if (element == null)
            {
                throw new Exception("Could not get enclosing element from range");
            }

            return element;
        }

        /// <summary>
        /// Like GetEnclosingElementOrThrow, but the returned element already holds the cached
        /// values named by the request, so cached reads such as IsFocusable work on it.
        /// </summary>
        public static IUIAutomationElement GetEnclosingElementBuildCacheOrThrow(this IUIAutomationTextRange3? range, IUIAutomationCacheRequest? cacheRequest)
        {
            if (range == null)
            {
                throw new Exception("ExpectedRangeNot to be null");
            }

            if (cacheRequest == null)
            {
                throw new Exception("Expected cacheRequest not to be null");
            }

            IUIAutomationElement? element = range.GetEnclosingElementBuildCache(cacheRequest);

            if (element == null)
            {
                throw new Exception("Could not get enclosing element from range");
            }

            return element;
        }

        /// <summary>
        /// Throws when the range is null or when the clone is not an IUIAutomationTextRange3, so
        /// the caller always gets a separate range that can move without affecting the original.
        /// </summary>
        public static IUIAutomationTextRange3 CloneOrThrow(this IUIAutomationTextRange3 range)
        {
            if (range == null)
            {
                throw new Exception("Expected range not to be null");
            }

            IUIAutomationTextRange3? clone = range.Clone() as IUIAutomationTextRange3;

            if (clone == null)
            {
                throw new Exception("Expected clone not to be null");
            }

            return clone;
        }

        /// <summary>
        /// Converts the enum IDs to their integer UIA IDs and fetches all of them in one call; a
        /// null range or a null or empty ID list returns null without calling UIA.
        /// </summary>
        public static Array? GetAttributeValues(this IUIAutomationTextRange3? range, params UIAConstants.UIATextAttributeID[] ids)
        {
            if (range == null)
            {
                return null;
            }

            if (ids == null)
            {
                return null;
            }

            if (ids.Length < 1)
            {
                return null;
            }

            var idList = new List<int>();

            foreach (var id in ids)
            {
                idList.Add((int)id);
            }

            return range.GetAttributeValues(idList.ToArray(), idList.Count);
        }

        /// <summary>
        /// Lazy iteration from first to last; null or empty arrays yield nothing.
        /// </summary>
        public static IEnumerable<IUIAutomationElement> Iterate(this IUIAutomationElementArray? elements)
        {
            if (elements == null)
            {
                yield break;
            }

            if (elements.Length < 1)
            {
                yield break;
            }

            for (int i = 0; i < elements.Length; i++)
            {
                yield return elements.GetElement(i);
            }
        }

        /// <summary>
        /// Same as Iterate but from the last element back to the first, e.g. a three-element array
        /// yields indexes 2, 1, 0.
        /// </summary>
        public static IEnumerable<IUIAutomationElement> ReverseIterate(this IUIAutomationElementArray elements)
        {
            if (elements == null)
            {
                yield break;
            }

            if (elements.Length < 1)
            {
                yield break;
            }

            for (int i = elements.Length - 1; i >= 0; i--)
            {
                yield return elements.GetElement(i);
            }
        }
    }
}
