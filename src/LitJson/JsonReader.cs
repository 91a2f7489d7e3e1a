/*
 * Declares the token kinds a JSON reader reports, the internal grammar symbols used in parsing,
 * and per-member metadata. ParserToken starts at 65536, so none of its values equals a UTF-16 char
 * code.
 */
using System;
using System.Reflection;


namespace LitJson {
    public enum JsonToken {
        None,

        ObjectStart,
        PropertyName,
        ObjectEnd,

        ArrayStart,
        ArrayEnd,

        Int,
        Long,
        Double,

        String,

        Boolean,
        Null
    }

    internal enum ParserToken {
        None = 65536,
        Number,
        True,
        False,
        Null,
        CharSeq,
        Char,

        Text,
        Object,
        ObjectPrime,
        Pair,
        PairRest,
        Array,
        ArrayPrime,
        Value,
        ValueRest,
        String,

        End,
        Epsilon
    }

    internal struct PropertyMetadata {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }
}
