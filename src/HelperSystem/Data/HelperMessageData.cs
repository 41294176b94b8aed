/*
 * Serializable description of one helper message, covering which text to show, where it appears,
 * how fast it types, and how the highlight and gesture are placed. GetHelperMessageID returns
 * MessageID to satisfy IHelperUnit.
 */
using System;
using GameUI.Gestures;
using GameUI.Helper;
using UnityEngine;

namespace HelperSystem.Data
{
    [Serializable]
    public class HelperMessageData : IHelperUnit
    {
        public HelperMessageType MessageID;

        public HelperUIPositionType PositionID;

        public float TypingSpeed;

        public string LocalizationKey;

        public string Hint;

        public bool IsHighlightActive;
        public Vector2 HighlightOffset;
        public Vector2 HighlightScale;

        public bool IsGestureActive;
        public GestureManager.GestureType Gesture;
        public Vector2 GestureOffset;

        public HelperMessageType GetHelperMessageID()
        {
            return MessageID;
        }
    }
}
