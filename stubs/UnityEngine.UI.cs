// Stand-in for Unity's UI package (UnityEngine.UI and UnityEngine.EventSystems): the three
// controls the plug-in uses and the pointer events that reach them. Nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Component, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            onClick.Invoke();
        }
    }

    public class InputField : Component
    {
        string value = "";

        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        /// <summary>
        /// Setting a different text fires onValueChanged, as typing does.
        /// </summary>
        public string text
        {
            get { return value; }
            set
            {
                string changed = value ?? "";
                if (changed != this.value)
                {
                    this.value = changed;
                    onValueChanged.Invoke(changed);
                }
            }
        }
    }

    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public static class ExecuteEvents
    {
        /// <summary>
        /// Gives the event to every handler of that kind on the target.
        /// </summary>
        public static void Execute<T>(GameObject target, PointerEventData eventData, Action<T, PointerEventData> functor)
        {
            foreach (T handler in target.GetComponents<T>())
            {
                functor(handler, eventData);
            }
        }
    }
}
