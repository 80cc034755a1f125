// Stand-in for Mono.Android's Android.Text namespace (android.text): text watchers, editable and
// spannable strings over plain .NET strings (spans are kept, not drawn).
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Text
{
    public interface ITextWatcher : IJavaObject
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    public interface ISpanned : Java.Lang.ICharSequence { }
    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
        void RemoveSpan(Java.Lang.Object what);
    }
    public interface IEditable : ISpannable
    {
        IEditable Append(string text);
        IEditable Insert(int where, string text);
        IEditable Replace(int st, int en, string text);
        IEditable Delete(int st, int en);
        void Clear();
    }

    public interface IInputFilter : IJavaObject { }

    [Flags]
    public enum SpanTypes { InclusiveExclusive = 17, InclusiveInclusive = 18, ExclusiveExclusive = 33, ExclusiveInclusive = 34, Paragraph = 51, Composing = 256 }

    public class SpannableString : Java.Lang.Object, ISpannable
    {
        protected readonly List<Tuple<Java.Lang.Object, int, int>> spans = new List<Tuple<Java.Lang.Object, int, int>>();
        protected string value;

        public SpannableString(string source) { value = source ?? ""; }
        public SpannableString(Java.Lang.ICharSequence source) { value = source?.ToString() ?? ""; }

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) => spans.Add(Tuple.Create(what, start, end));
        public void RemoveSpan(Java.Lang.Object what) => spans.RemoveAll(s => s.Item1 == what);
        public T[] GetSpans<T>(int start, int end) where T : Java.Lang.Object
        {
            var found = new List<T>();
            foreach (var s in spans) if (s.Item1 is T t && s.Item2 < end && s.Item3 > start) found.Add(t);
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

        public IEditable Append(string text) { value += text; return this; }
        public SpannableStringBuilder Append(Java.Lang.ICharSequence text) { value += text?.ToString(); return this; }
        public IEditable Insert(int where, string text) { value = value.Insert(where, text ?? ""); return this; }
        public IEditable Replace(int st, int en, string text) { value = value.Substring(0, st) + text + value.Substring(en); return this; }
        public IEditable Delete(int st, int en) { value = value.Remove(st, en - st); return this; }
        public void Clear() { value = ""; spans.Clear(); }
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
        TextVariationPassword = 128, TextVariationVisiblePassword = 144, TextVariationEmailAddress = 32, TextVariationUri = 16,
        NumberVariationPassword = 16,
    }

    public static class TextUtils
    {
        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
        public static bool IsEmpty(Java.Lang.ICharSequence str) => str == null || str.Length() == 0;

        public enum TruncateAt { Start, Middle, End, Marquee }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod : IJavaObject { }
    public interface ITransformationMethod : IJavaObject { }

    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        static readonly LinkMovementMethod instance = new LinkMovementMethod();
        public static IMovementMethod Instance => instance;
    }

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
