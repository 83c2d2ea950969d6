/*
 * Declares an empty GuiMenu subclass, marked obsolete, with no behaviour.
 */
using System;
using UnityEngine;

[Obsolete("GuiMenuTutorialShop has been marked deprecated. It will be removed in future version.")]
public sealed class GuiMenuTutorialShop : GuiMenu
{  
   
}
