// Stand-in for the runtime-editor asset (Battlehub.UIControls.MenuControl): the attributes that put a class's
// methods into the editor's main menu: MenuDefinition marks the class (with its order), MenuCommand a method (with
// the menu path, its icon and whether it is hidden). No menu is built here, so nothing reads them.
using System;

namespace Battlehub.UIControls.MenuControl
{
    [AttributeUsage(AttributeTargets.Class)]
    public class MenuDefinitionAttribute : Attribute
    {
        public MenuDefinitionAttribute(int order)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class MenuCommandAttribute : Attribute
    {
        public MenuCommandAttribute(string path, string iconPath, bool hide)
        {
        }
    }
}
