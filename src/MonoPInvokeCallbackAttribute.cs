/*
 * Attribute taking a delegate type, applied to static methods that serve as native callbacks.
 */
using System;


    public sealed class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type) {}
    }
