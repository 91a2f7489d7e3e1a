/*
 * Lists the JSON value kinds, plus None for no kind.
 */
using System;
using UnityEngine;


namespace LitJson 
{
    public enum JsonType {
        None,

        Object,
        Array,
        String,
        Int,
        Long,
        Double,
        Boolean
    }
}
