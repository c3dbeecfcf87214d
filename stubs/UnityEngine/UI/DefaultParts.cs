// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;

namespace UnityEngine.UI
{
    /// <summary>
    /// Builds the parts Unity's default control of a kind has (GameObject > UI menu), for the blank
    /// placeholder fill: Build(go, type) adds a component of type to go plus the default children and
    /// wiring, and returns the component. Abstract engine types get a usual concrete kind (Graphic ->
    /// Image, Selectable -> Button, LayoutGroup -> VerticalLayoutGroup); Transform types return
    /// go.transform; other abstract types give null.
    /// </summary>
    internal static class DefaultParts
    {
        private static readonly Color TextColor = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1f);

        /// <summary>
        /// Unlike Unity's DefaultControls, which creates a new object and sets sizes and built-in
        /// sprites, this adds the parts to the given object and sets no sprites or sizes.
        /// </summary>
        public static Component Build(GameObject go, Type type)
        {
            if (go == null || type == null) return null;
            if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
            if (!typeof(Component).IsAssignableFrom(type)) return null;
            type = Concrete(type);
            if (type == null) return null;

            if (typeof(Button).IsAssignableFrom(type)) return BuildButton(go, type);
            if (typeof(Slider).IsAssignableFrom(type)) return BuildSlider(go, type);
            if (typeof(Scrollbar).IsAssignableFrom(type)) return BuildScrollbar(go, type);
            if (typeof(InputField).IsAssignableFrom(type)) return BuildInputField(go, type);
            if (typeof(ScrollRect).IsAssignableFrom(type)) return BuildScrollRect(go, type);
            if (typeof(Canvas).IsAssignableFrom(type)) return BuildCanvas(go);
            if (typeof(Text).IsAssignableFrom(type))
            {
                Text text = (Text)Ensure(go, type);
                text.color = TextColor;
                return text;
            }
            return Ensure(go, type);
        }

        private static Type Concrete(Type type)
        {
            if (!type.IsAbstract) return type;
            if (typeof(Graphic).IsAssignableFrom(type)) return typeof(Image);
            if (typeof(Selectable).IsAssignableFrom(type)) return typeof(Button);
            if (typeof(LayoutGroup).IsAssignableFrom(type)) return typeof(VerticalLayoutGroup);
            return null;
        }

        private static Component Ensure(GameObject go, Type type)
        {
            Component existing = go.GetComponent(type);
            return existing != null ? existing : go.AddComponent(type);
        }

        private static T Ensure<T>(GameObject go) where T : Component => (T)Ensure(go, typeof(T));

        /// <summary>A child object parented before its components are added (so a template child stays part of the template).</summary>
        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            child.layer = parent.layer;
            return child;
        }

        private static Text ChildText(GameObject parent, string name, TextAnchor alignment)
        {
            Text text = Child(parent, name).AddComponent<Text>();
            text.color = TextColor;
            text.alignment = alignment;
            return text;
        }

        private static Component BuildButton(GameObject go, Type type)
        {
            Image image = Ensure<Image>(go);
            var button = (Button)Ensure(go, type);
            button.targetGraphic = image;
            ChildText(go, "Text", TextAnchor.MiddleCenter);
            return button;
        }

        private static Component BuildSlider(GameObject go, Type type)
        {
            var slider = (Slider)Ensure(go, type);
            Child(go, "Background").AddComponent<Image>();
            GameObject fillArea = Child(go, "Fill Area");
            Image fill = Child(fillArea, "Fill").AddComponent<Image>();
            GameObject handleArea = Child(go, "Handle Slide Area");
            Image handle = Child(handleArea, "Handle").AddComponent<Image>();
            slider.fillRect = fill.rectTransform;
            slider.handleRect = handle.rectTransform;
            slider.targetGraphic = handle;
            return slider;
        }

        private static Component BuildScrollbar(GameObject go, Type type)
        {
            Ensure<Image>(go);
            var scrollbar = (Scrollbar)Ensure(go, type);
            GameObject area = Child(go, "Sliding Area");
            Image handle = Child(area, "Handle").AddComponent<Image>();
            scrollbar.handleRect = handle.rectTransform;
            scrollbar.targetGraphic = handle;
            return scrollbar;
        }

        private static Component BuildInputField(GameObject go, Type type)
        {
            Image image = Ensure<Image>(go);
            var field = (InputField)Ensure(go, type);
            Text placeholder = ChildText(go, "Placeholder", TextAnchor.UpperLeft);
            placeholder.text = "Enter text...";
            placeholder.fontStyle = FontStyle.Italic;
            Text text = ChildText(go, "Text", TextAnchor.UpperLeft);
            text.supportRichText = false;
            field.targetGraphic = image;
            field.textComponent = text;
            field.placeholder = placeholder;
            return field;
        }

        /// <summary>
        /// No scrollbars are made here, while Unity's default Scroll View also has a horizontal and
        /// a vertical scrollbar.
        /// </summary>
        private static Component BuildScrollRect(GameObject go, Type type)
        {
            Ensure<Image>(go);
            var scroll = (ScrollRect)Ensure(go, type);
            GameObject viewport = Child(go, "Viewport");
            viewport.AddComponent<Image>();
            viewport.AddComponent<Mask>().showMaskGraphic = false;
            GameObject content = Child(viewport, "Content");
            scroll.viewport = viewport.transform as RectTransform;
            scroll.content = content.transform as RectTransform;
            return scroll;
        }

        /// <summary>
        /// Only Canvas and CanvasScaler are added; Unity's GameObject &gt; UI &gt; Canvas also adds
        /// a GraphicRaycaster.
        /// </summary>
        private static Component BuildCanvas(GameObject go)
        {
            Canvas canvas = Ensure<Canvas>(go);
            Ensure<CanvasScaler>(go);
            return canvas;
        }
    }
}
