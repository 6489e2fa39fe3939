/*
 * Declares seven enums, DressKind and DressKind1 to DressKind6, each listing the same six clothing
 * slots in the same order.
 */
using UnityEngine;
using UnityEngine.UI;

/*****Character ****/

public enum DressKind
{
    /// <summary>
    /// Because the order matches in every copy, each slot has the same underlying value, hair 0 to
    /// shoe 5, in all seven enums.
    /// </summary>
    hair, upbody, downbody, glass, eyes, shoe
}

public enum DressKind1 {
    hair, upbody, downbody, glass, eyes, shoe
}

public enum DressKind2
{
    hair, upbody, downbody, glass, eyes, shoe
}

public enum DressKind3
{
    hair, upbody, downbody, glass, eyes, shoe
}

public enum DressKind4
{
    hair, upbody, downbody, glass, eyes, shoe
}

public enum DressKind5
{
    hair, upbody, downbody, glass, eyes, shoe
}

public enum DressKind6
{
    hair, upbody, downbody, glass, eyes, shoe
}
/****Character:end******/
