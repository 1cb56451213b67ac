/*
 * Declares a delegate type with no parameters and no return value.
 */
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.iOS
{
    delegate void AppodealNativeDelegate();
}
