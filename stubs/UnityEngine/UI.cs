// A plain stand-in for Unity's UI and its ads service (not Unity): texts, buttons and their
// onClick, and an advertisement that is always ready and shown as one line on the console.
using System;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call)
        {
            calls += call;
        }

        public void Invoke()
        {
            calls?.Invoke();
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Button : Behaviour
    {
        public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady()
        {
            return true;
        }

        public static void Show()
        {
            Console.WriteLine("Advertisement shown");
        }
    }
}
