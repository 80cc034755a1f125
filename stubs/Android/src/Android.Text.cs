// Stand-in for Mono.Android's Android.Text and Android.Text.Method namespaces (android.text): text
// watchers, editable and spannable strings over .NET strings (spans are kept with their ranges and
// flags, and move with edits as their flags say).
using System;
using System.Collections.Generic;
using System.Collections;
using Android.Runtime;

namespace Android.Text
{
    public class TextPaint : Android.Graphics.Paint
    {
        public TextPaint() { }
        public TextPaint(Android.Graphics.PaintFlags flags) : base(flags) { }
        public int LinkColor { get; set; }
    }
}

namespace Android.Text
{
    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    public interface ISpanned : Java.Lang.ICharSequence
    {
        Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type);
        int GetSpanStart(Java.Lang.Object tag);
        int GetSpanEnd(Java.Lang.Object tag);
    }
    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
        void RemoveSpan(Java.Lang.Object what);
    }
    public interface IEditable : ISpannable
    {
        IEditable Append(string text);
        IEditable Append(char text);
        IEditable Append(Java.Lang.ICharSequence text);
        IEditable Insert(int where, string text);
        IEditable Insert(int where, Java.Lang.ICharSequence text);
        IEditable Replace(int st, int en, string text);
        IEditable Delete(int st, int en);
        void Clear();
    }

    public interface IInputFilter : IJavaObject { }

    [Flags]
    public enum SpanTypes { InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveExclusive = 33, ExclusiveInclusive = 34, Paragraph = 51, Composing = 256 }

    public class SpannableString : Java.Lang.Object, ISpannable
    {
        internal readonly List<Tuple<Java.Lang.Object, int, int, SpanTypes>> spans = new List<Tuple<Java.Lang.Object, int, int, SpanTypes>>();
        protected string value;

        public SpannableString(string source) { value = source ?? ""; }
        public SpannableString(Java.Lang.ICharSequence source)
        {
            value = source?.ToString() ?? "";
            // Spans are copied only from a SpannableString source here; Android copies them from
            // any Spanned text.
            if (source is SpannableString other) spans.AddRange(other.spans);
        }

        /// <summary>
        /// No range check here, unlike Android, which throws IndexOutOfBoundsException when start
        /// or end lies outside the text or end comes before start.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { RemoveSpan(what); spans.Add(Tuple.Create(what, start, end, flags)); }
        public void RemoveSpan(Java.Lang.Object what) => spans.RemoveAll(s => s.Item1 == what);

        /// <summary>The spans that overlap the range; with both non-empty, one that only touches it is left out.</summary>
        public Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type)
        {
            var found = new List<Java.Lang.Object>();
            foreach (var s in spans)
                if ((type == null || type.Type.IsInstanceOfType(s.Item1)) && s.Item2 <= end && s.Item3 >= start
                    && (s.Item2 == s.Item3 || start == end || (s.Item2 != end && s.Item3 != start)))
                    found.Add(s.Item1);
            return found.ToArray();
        }
        public int GetSpanStart(Java.Lang.Object what) => spans.Find(s => s.Item1 == what)?.Item2 ?? -1;
        public int GetSpanEnd(Java.Lang.Object what) => spans.Find(s => s.Item1 == what)?.Item3 ?? -1;

        public char CharAt(int index) => value[index];
        public int Length() => value.Length;
        public Java.Lang.ICharSequence SubSequenceFormatted(int start, int end) => new Java.Lang.String(value.Substring(start, end - start));
        public override string ToString() => value;
        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => value.GetEnumerator();
    }

    public class SpannableStringBuilder : SpannableString, IEditable
    {
        public SpannableStringBuilder() : base("") { }
        public SpannableStringBuilder(string text) : base(text) { }
        public SpannableStringBuilder(Java.Lang.ICharSequence text) : base(text) { }

        /// <summary>The text view whose content this is: its watchers hear each edit.</summary>
        internal Android.Widget.TextView Owner { get; set; }

        public IEditable Append(string text) => Insert(value.Length, text);
        public IEditable Append(char text) => Insert(value.Length, text.ToString());
        public IEditable Append(Java.Lang.ICharSequence text) => Insert(value.Length, text);
        public IEditable Insert(int where, string text) => Insert(where, new Java.Lang.String(text ?? ""));
        public IEditable Insert(int where, Java.Lang.ICharSequence text) => Replace(where, where, text);
        public IEditable Replace(int st, int en, string text) => Replace(st, en, new Java.Lang.String(text ?? ""));
        public IEditable Delete(int st, int en) => Replace(st, en, "");
        /// <summary>
        /// Every span is dropped here; Android's Clear keeps the spans the deletion does not
        /// remove, and only ClearSpans drops them all.
        /// </summary>
        public void Clear() { Replace(0, value.Length, ""); spans.Clear(); }

        /// <summary>
        /// Replaces [st, en) with the text and its spans. Spans after the edit move along; an
        /// exclusive-exclusive span within replaced text goes. A span end at or in the edit moves as
        /// its flag says: a point (the end of an inclusive end, the start of an exclusive start)
        /// goes after inserted text, a mark stays before it.
        /// </summary>
        public IEditable Replace(int st, int en, Java.Lang.ICharSequence text)
        {
            var inserted = text?.ToString() ?? "";
            var n = inserted.Length;
            // Unlike Android, the bounds are not checked first: bad ones throw only at the
            // Substring below, after watchers heard EditStarting and the spans have moved; input
            // filters are not applied either.
            Owner?.EditStarting(st, en - st, n);
            spans.RemoveAll(s => ((int)s.Item4 & 0x21) == 0x21 && en > st && s.Item2 >= st && s.Item3 <= en && (n == 0 || s.Item2 > st || s.Item3 < en));
            for (var i = 0; i < spans.Count; i++)
            {
                var s = spans[i];
                spans[i] = Tuple.Create(s.Item1, Moved(s.Item2, ((int)s.Item4 & 0xF0) == 0x20, st, en, n), Moved(s.Item3, ((int)s.Item4 & 0x0F) == 2, st, en, n), s.Item4);
            }
            if (text is SpannableString other)
                foreach (var s in other.spans) spans.Add(Tuple.Create(s.Item1, s.Item2 + st, s.Item3 + st, s.Item4));
            value = value.Substring(0, st) + inserted + value.Substring(en);
            Owner?.EditDone(st, en - st, n);
            return this;
        }

        static int Moved(int at, bool point, int st, int en, int n)
        {
            if (at < st) return at;
            if (at > en) return at + n - (en - st);
            if (st == en) return point ? st + n : st;
            return point ? (at == st && n > 0 ? st : st + n) : (at == en ? st + n : st);
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(Java.Lang.ICharSequence text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4,
        TextFlagMultiLine = 131072, TextFlagNoSuggestions = 524288, TextFlagCapSentences = 16384,
        TextVariationPassword = 128, TextVariationFilter = 176, TextVariationVisiblePassword = 144, TextVariationEmailAddress = 32, TextVariationUri = 16,
        NumberVariationPassword = 16,
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
        public static bool IsEmpty(Java.Lang.ICharSequence str) => str == null || str.Length() == 0;

        public enum TruncateAt { Start, Middle, End, Marquee }

        /// <summary>Shortens the text with an ellipsis to fit the width, measured as the paint measures.</summary>
        public static string Ellipsize(string text, TextPaint p, float avail, TruncateAt where)
        {
            // The where argument is ignored: the end is always cut, whereas Android shortens at
            // the start or middle when asked.
            if (text == null || p.MeasureText(text) <= avail) return text;
            var keep = text;
            while (keep.Length > 0 && p.MeasureText(keep + "\u2026") > avail) keep = keep.Substring(0, keep.Length - 1);
            return keep + "\u2026";
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : IJavaObject { }
    public interface ITransformationMethod : IJavaObject { }

    /// <summary>
    /// Only a marker: nothing here passes a touch on a ClickableSpan to its OnClick, as Android's
    /// LinkMovementMethod does.
    /// </summary>
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        static readonly LinkMovementMethod instance = new LinkMovementMethod();
        public static IMovementMethod Instance => instance;
    }

    /// <summary>
    /// Only a marker: no text is hidden, where Android shows each character as a dot.
    /// </summary>
    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        static readonly PasswordTransformationMethod instance = new PasswordTransformationMethod();
        public static PasswordTransformationMethod Instance => instance;
    }

    public class HideReturnsTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        static readonly HideReturnsTransformationMethod instance = new HideReturnsTransformationMethod();
        public static HideReturnsTransformationMethod Instance => instance;
    }
}
