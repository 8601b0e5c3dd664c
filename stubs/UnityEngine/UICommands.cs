// Part of the Unity engine stand-in: the UI typed commands (press, hold, type, show), playing the engine's input module.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class UICommands
    {
        // A finger on the object: pointer down, up and click, sent as the engine's input module does
        // (each to the nearest object up the hierarchy that handles it), then one frame.
        public static void Press(string path, TextWriter o)
        {
            var go = Target(path, o);
            if (go == null) return;
            var e = PressDown(go, path, o);
            if (e != null)
            {
                Up(e);
                var click = HandlerObject<IPointerClickHandler>(go);
                if (click != null && click == e.pointerPress)
                {
                    // Always 1 here, while the input module counts quick repeated clicks.
                    e.clickCount = 1;
                    Execute<IPointerClickHandler>(click, h => h.OnPointerClick(e));
                }
            }
            EngineLoop.Frame();
        }

        // The pointer stays down on the object for that much time, then is lifted.
        public static void Hold(string path, float seconds, TextWriter o)
        {
            var go = Target(path, o);
            if (go == null) return;
            var e = PressDown(go, path, o);
            if (e == null)
            {
                EngineLoop.Frame();
                return;
            }
            EngineLoop.Run(seconds);
            Up(e);
            EngineLoop.Frame();
        }

        // The keyboard's text goes into the InputField.
        public static void Type(string path, string text, TextWriter o)
        {
            var go = Target(path, o);
            if (go == null) return;
            var field = go.GetComponent<InputField>();
            if (field == null || !field.isActiveAndEnabled)
            {
                o.WriteLine("no input field at " + path);
                return;
            }
            if (!field.IsInteractable())
            {
                o.WriteLine(path + " is not interactable");
                return;
            }
            // The text is assigned in one step, not sent as key events, so the field's
            // per-character handling in Unity does not run.
            Guard(() => field.text = text ?? "");
            EngineLoop.Frame();
        }

        // The active objects under path (all scene roots when empty) as an indented tree; a Text's colour when not white.
        public static void Show(string path, TextWriter o)
        {
            if (string.IsNullOrEmpty(path))
            {
                foreach (var root in EngineLoop.Roots()) Print(root, 0, o);
                return;
            }
            var go = Target(path, o);
            if (go != null) Print(go, 0, o);
        }

        static GameObject Target(string path, TextWriter o)
        {
            var go = EngineLoop.Find(path);
            if (go == null)
            {
                o.WriteLine("no object " + path);
                return null;
            }
            if (!go.activeInHierarchy)
            {
                o.WriteLine(path + " is not active");
                return null;
            }
            return go;
        }

        static PointerEventData PressDown(GameObject go, string path, TextWriter o)
        {
            var down = HandlerObject<IPointerDownHandler>(go);
            var click = HandlerObject<IPointerClickHandler>(go);
            // The input module sends events to a Selectable even when it is not interactable; this
            // command refuses and prints a message instead.
            if (!Live(down) && !Live(click))
            {
                bool selectable = (down != null && down.GetComponent<Selectable>() != null)
                    || (click != null && click.GetComponent<Selectable>() != null);
                o.WriteLine(selectable ? path + " is not interactable" : "nothing to press at " + path);
                return null;
            }
            var p = go.transform.position;
            var e = new PointerEventData(EventSystem.current);
            e.button = PointerEventData.InputButton.Left;
            // The event position is the object's world x and y, not a screen point found by a
            // raycast as the input module does.
            e.position = new Vector2(p.x, p.y);
            e.pressPosition = e.position;
            e.pointerPress = down ?? click;
            if (down != null) Execute<IPointerDownHandler>(down, h => h.OnPointerDown(e));
            return e;
        }

        static void Up(PointerEventData e)
        {
            if (e.pointerPress != null) Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
        }

        // Something on the object reacts: a handler other than a Selectable that is not interactable.
        static bool Live(GameObject go)
        {
            if (go == null) return false;
            foreach (var h in Handlers<IEventSystemHandler>(go))
            {
                var s = h as Selectable;
                if (s == null || s.IsInteractable()) return true;
            }
            return false;
        }

        static GameObject HandlerObject<T>(GameObject go) where T : class
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        static List<T> Handlers<T>(GameObject go) where T : class
        {
            var list = new List<T>();
            foreach (var c in go.GetComponents<Component>())
            {
                var h = c as T;
                var b = c as Behaviour;
                if (h != null && (b == null || b.isActiveAndEnabled)) list.Add(h);
            }
            return list;
        }

        static void Execute<T>(GameObject go, Action<T> send) where T : class
        {
            foreach (var h in Handlers<T>(go)) Guard(() => send(h));
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        static void Print(GameObject go, int depth, TextWriter o)
        {
            if (!go.activeInHierarchy) return;
            var line = new StringBuilder();
            line.Append(' ', depth * 2).Append(go.name);
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled) line.Append(" [Text \"").Append(Short(text.text)).Append(text.color != Color.white ? "\" color=" + text.color + "]" : "\"]");
            var image = go.GetComponent<Image>();
            if (image != null && image.enabled)
            {
                line.Append(" [Image");
                if (image.sprite != null) line.Append(" sprite=").Append(image.sprite.name);
                if (image.fillAmount < 1f) line.Append(" fill=").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
                line.Append(']');
            }
            var button = go.GetComponent<Button>();
            if (button != null) line.Append(button.enabled && button.IsInteractable() ? " [Button on]" : " [Button off]");
            var field = go.GetComponent<InputField>();
            if (field != null && field.enabled) line.Append(" [InputField \"").Append(Short(field.text)).Append("\"]");
            o.WriteLine(line.ToString());
            var t = go.transform;
            for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i).gameObject, depth + 1, o);
        }

        static string Short(string s)
        {
            s = (s ?? "").Replace("\r", "").Replace("\n", "\\n");
            return s.Length > 40 ? s.Substring(0, 40) + "..." : s;
        }
    }
}
