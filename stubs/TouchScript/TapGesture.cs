// Stand-in for TouchScript's TapGesture: the host delivers a tap on its object through Tap().
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
    public class TapGesture : MonoBehaviour
    {
        public event EventHandler<EventArgs> Tapped;

        public void Tap()
        {
            Tapped?.Invoke(this, EventArgs.Empty);
        }
    }
}
