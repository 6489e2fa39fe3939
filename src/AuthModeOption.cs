/*
 * Lists three authentication modes, numbered 0 to 2 in declaration order.
 */
using UnityEngine;


public enum AuthModeOption
    {
        Auth,
        AuthOnce,
        AuthOnceWss
    }
