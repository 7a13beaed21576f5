using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Small builders for the scene objects: what the engine's editor would hold in scene and prefab
    /// files. Art is blank: plain colours and empty meshes.
    /// </summary>
    public static class SceneKit
    {
        public static readonly Mesh Cylinder = new Mesh { name = "Cylinder" };

        /// <summary>An object under the parent, at a local position.</summary>
        public static GameObject Object(string name, Transform parent, float x = 0, float y = 0, float z = 0)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            return go;
        }

        /// <summary>A UI object with a RectTransform, at a local position.</summary>
        public static GameObject Ui(string name, Transform parent, float x = 0, float y = 0, float width = 160, float height = 40)
        {
            var go = new GameObject(name, typeof(RectTransform));
            var rect = (RectTransform)go.transform;
            rect.SetParent(parent, false);
            rect.localPosition = new Vector3(x, y);
            rect.sizeDelta = new Vector2(width, height);
            return go;
        }

        /// <summary>A root UI object covering the screen, as a canvas does.</summary>
        public static GameObject FullScreen(string name)
        {
            return Ui(name, null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
        }

        public static T Add<T>(GameObject go, Action<T> setUp = null) where T : Component
        {
            var component = go.AddComponent<T>();
            if (setUp != null)
            {
                setUp(component);
            }
            return component;
        }

        public static Text Label(string name, Transform parent, string text, float x = 0, float y = 0)
        {
            return Add<Text>(Ui(name, parent, x, y), t => t.text = text);
        }

        public static Image Picture(string name, Transform parent, Color color, float x = 0, float y = 0, float size = 40)
        {
            return Add<Image>(Ui(name, parent, x, y, size, size), i => i.color = color);
        }

        /// <summary>
        /// A button with an image and a "Text" child; the call stands for the inspector's wiring
        /// of its click.
        /// </summary>
        public static Button Button(string name, Transform parent, string label, float x, float y, UnityEngine.Object target = null, string method = null, params object[] arguments)
        {
            var go = Ui(name, parent, x, y);
            Add<Image>(go);
            var button = Add<Button>(go);
            Label("Text", go.transform, label);
            if (target != null)
            {
                button.onClick.AddPersistentListener(target, method, arguments);
            }
            return button;
        }

        public static MeshRenderer Renderer(GameObject go, Color color)
        {
            return Add<MeshRenderer>(go, r => r.sharedMaterial = new Material { color = color });
        }

        public static Material[] LineMaterials()
        {
            return Array.ConvertAll(new[] { "#EB281A", "#F2F222", "#06BA15", "#995E00", "#1114BA", "#AAACAD" }, colour =>
            {
                Color color;
                ColorUtility.TryParseHtmlString(colour, out color);
                return new Material { name = colour, color = color };
            });
        }

        /// <summary>A square sprite: opaque inside the circle, transparent in its corners.</summary>
        public static Sprite RoundSprite(string name, int size = 32)
        {
            var texture = new Texture2D(size, size) { name = name };
            for (var x = 0; x < size; x++)
            {
                for (var y = 0; y < size; y++)
                {
                    var dx = x - size / 2f + 0.5f;
                    var dy = y - size / 2f + 0.5f;
                    texture.SetPixel(x, y, dx * dx + dy * dy <= size * size / 4f ? Color.white : Color.clear);
                }
            }
            return Sprite.Create(texture, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
        }

        public static GameObject Prefab(GameObject go)
        {
            return Engine.MakeAsset(go);
        }
    }
}
