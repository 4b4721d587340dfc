/*
 * Builds a window from inline JSON and checks the child hierarchy, transforms, activity and
 * properties it creates. It also drives the window manager's layering: forms stack in z, and a
 * modal popup shuts off events to the windows under it until it is removed. The window manager
 * test creates its objects before the manager, as its comment requires.
 */
using ni.game.based;
using ni.serialization;
using ni.ui;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Game.Tests.Display
{
    public class WindowTests
    {
        [Fact]
        public void WindowFileBuildsItsChildrenByClassWithTransformsAndProperties()
        {
            // Each child names its class by full type name, and its transform keys are dotted
            // paths. The nested icon checks that children of children are built too.
            string text = @"{
                ""properties"": { ""window.size.x"": 4, ""window.size.y"": 3 },
                ""background"": {}, ""gridground"": {},
                ""foreground"": { ""name"": ""foreground"", ""children"": [ {
                    ""class"": ""ni.game.based.DisplayObject"", ""name"": ""panel"",
                    ""transform.position.x"": 1.5, ""transform.position.y"": -2, ""transform.localScale.x"": 2,
                    ""children"": [ { ""class"": ""ni.game.based.DisplayObject"", ""name"": ""icon"", ""isActive"": false,
                                      ""transform.position.x"": 0.25 } ]
                } ] }
            }";
            UIWindowBaseObject window = BaseObject.createObject<UIWindowBaseObject>(null, false);
            window.unSerialize(JsonSerializer.createFromText(text));

            // getChildByName looks only among the layer's direct children, so the nested icon is
            // found with the deep search instead.
            Transform panel = window.getForegroundLayer().getChildByName("panel");
            Transform icon = BaseObject.findChildByNameDeep(window.transform, "icon");
            Assert.IsType<DisplayObject>(panel.GetComponent<BaseObject>());
            // The transform.position keys end up in localPosition, and z stays 0 because the JSON
            // does not set it.
            Assert.Equal(new Vector3(1.5f, -2f, 0f), panel.localPosition);
            Assert.Equal(2f, panel.localScale.x);
            Assert.Same(panel, icon.parent);
            Assert.Equal(0.25f, icon.localPosition.x);
            Assert.False(icon.GetComponent<BaseObject>().isActive());
            Assert.Equal(new Vector2(4, 3), window.getWindowSize());
            // Convert.ToInt64 accepts whatever numeric type the property value is stored as.
            Assert.Equal(3L, System.Convert.ToInt64(window.getPropertyValue(Str.create("window.size.y"))));
        }

        [Fact]
        public void WindowManagerStacksLayersAndModalPopupBlocksTheWindowsUnderIt()
        {
            // objects first: they start Core, whose static constructor must run before WindowManager's (see report)
            BaseObject hud = BaseObject.createObject<BaseObject>();
            BaseObject form1 = BaseObject.createObject<BaseObject>();
            BaseObject form2 = BaseObject.createObject<BaseObject>();
            BaseObject popup = BaseObject.createObject<BaseObject>();
            WindowManager manager = new WindowManager();

            manager.addWindow(hud, WindowType.HUD);
            manager.addWindow(form1, WindowType.Form);
            manager.addWindow(form2, WindowType.Form);
            Assert.Same(form2, manager.getWindowOnTop());
            // Each form added is placed 2 lower in z than the one beneath it: 400 for the first
            // and 398 for the second.
            Assert.Equal(400f, form1.transform.position.z);
            Assert.Equal(398f, form2.transform.position.z);
            Assert.True(manager.isWindowAccessibleForEvents(form1));

            manager.addWindow(popup, WindowType.Popup);
            Assert.Same(popup, manager.getWindowOnTop());
            // Once the popup is on top, form1 no longer gets events. Removing the popup gives them
            // back.
            Assert.False(manager.isWindowAccessibleForEvents(form1));
            Assert.True(manager.isWindowAccessibleForEvents(popup));

            manager.removeWindow(popup);
            Assert.Same(form2, manager.getWindowOnTop());
            Assert.True(manager.isWindowAccessibleForEvents(form1));

            manager.removeWindow(form2);
            manager.removeWindow(form1);
            Assert.Same(hud, manager.getWindowOnTop());
        }
    }
}
