// Stand-in for Mono.Android's Java.Lang and Java.Lang.Reflect namespaces (java.lang): plain managed
// objects with no JVM behind them, boxed values, Java strings and exceptions; Java reflection finds
// no class.
using System;
using System.Collections.Generic;
using System.Collections;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Java.Lang
{
    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }
}

namespace Java.Lang
{
    public class Object : IJavaObject, IDisposable
    {
        public Object() { }

        public Object(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }

        public IntPtr Handle { get; private set; }

        public virtual global::Java.Interop.JniPeerMembers JniPeerMembers => null;

        protected virtual IntPtr ThresholdClass => IntPtr.Zero;

        protected virtual Type ThresholdType => GetType();

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer) { Handle = value; }

        /// <summary>
        /// Always gives null in this stub, for any handle; Mono.Android returns the managed peer
        /// that wraps the JNI handle.
        /// </summary>
        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => null;

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => null;

        public Class Class => new Class(GetType());

        public void Dispose() { Dispose(true); }

        protected virtual void Dispose(bool disposing) { }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(double value) => new Double(value);
        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => ((Integer)value).Value;
        public static explicit operator long(Object value) => value is Integer i ? i.Value : ((Long)value).Value;
        public static explicit operator bool(Object value) => ((Boolean)value).Value;
    }

    public sealed class Class : Object
    {
        public Class(Type type) { Type = type; }
        public Type Type { get; }
        public string Name => Type.FullName;
        public string SimpleName => Type.Name;
        public static Class FromType(Type type) => new Class(type);

        /// <summary>Java classes by name: there is no JVM here, so none is found.</summary>
        public static Class ForName(string className) => throw new ClassNotFoundException(className);
        /// <summary>
        /// Always gives null, whatever the name; java.lang.Class.getMethod returns the public
        /// method or throws NoSuchMethodException.
        /// </summary>
        public Java.Lang.Reflect.Method GetMethod(string name, params Class[] parameterTypes) => null;
    }

    public interface ICharSequence : IJavaObject, IEnumerable<char>
    {
        char CharAt(int index);
        int Length();
        ICharSequence SubSequenceFormatted(int start, int end);
        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public char CharAt(int index) => value[index];
        public int Length() => value.Length;
        public ICharSequence SubSequenceFormatted(int start, int end) => new String(value.Substring(start, end - start));
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String s && s.value == value;
        public override int GetHashCode() => value.GetHashCode();
        public IEnumerator<char> GetEnumerator() => value.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => value.GetEnumerator();
    }

    public sealed class Integer : Object
    {
        public Integer(int value) { Value = value; }
        public int Value { get; }
        public int IntValue() => Value;
        public override string ToString() => Value.ToString();
        public override bool Equals(object obj) => obj is Integer i && i.Value == Value;
        public override int GetHashCode() => Value;
    }

    public sealed class Long : Object
    {
        public Long(long value) { Value = value; }
        public long Value { get; }
        public long LongValue() => Value;
        public override string ToString() => Value.ToString();
        public override bool Equals(object obj) => obj is Long l && l.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
    }

    public sealed class Boolean : Object
    {
        public Boolean(bool value) { Value = value; }
        public bool Value { get; }
        public bool BooleanValue() => Value;
        public override string ToString() => Value ? "true" : "false";
        public override bool Equals(object obj) => obj is Boolean b && b.Value == Value;
        public override int GetHashCode() => Value.GetHashCode();
    }

    /// <summary>
    /// Equals and GetHashCode are not overridden here, so two Double objects with the same value
    /// are unequal, unlike java.lang.Double, which compares values.
    /// </summary>
    public sealed class Double : Object
    {
        public Double(double value) { Value = value; }
        public double Value { get; }
        /// <summary>
        /// Whole numbers print without a decimal part here (1.0 gives "1"), whereas Java's
        /// Double.toString gives "1.0".
        /// </summary>
        public override string ToString() => Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public interface IRunnable : IJavaObject
    {
        void Run();
    }

    public class Runnable : Object, IRunnable
    {
        readonly Action action;
        public Runnable(Action action) { this.action = action; }
        public void Run() => action?.Invoke();
    }

    public class Throwable : System.Exception, IJavaObject
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, Throwable cause) : base(message, cause) { }
        public IntPtr Handle => IntPtr.Zero;
        public void Dispose() { }
        public Throwable Cause => InnerException as Throwable;
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class ClassNotFoundException : Exception
    {
        public ClassNotFoundException(string message) : base(message) { }
    }

    public class Error : Throwable
    {
        public Error() { }
        public Error(string message) : base(message) { }
    }

    public class VirtualMachineError : Error { }

    public class OutOfMemoryError : VirtualMachineError { }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }
}

namespace Java.Lang.Reflect
{
    public class Method : Java.Lang.Object
    {
        /// <summary>
        /// Calls nothing and always gives null; Java's Method.invoke runs the method on the
        /// receiver and returns its result.
        /// </summary>
        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args) => null;
    }

    public static class Array
    {
        /// <summary>
        /// Always 0, whatever is passed; java.lang.reflect.Array.getLength returns the array's
        /// length and throws for a non-array.
        /// </summary>
        public static int GetLength(Java.Lang.Object array) => 0;
    }
}
