using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace VELRALIX
{
    /// <summary>
    /// Text helpers for speeches and scripts.
    /// </summary>
    public static class Utilities
    {
        public class ActorEmotionMessage
        {
            public ActorEmotions prefixEmotion;
            public ActorEmotions suffixEmotion;
            public string formattedMessage;
        }

        // One entry per line; "a\r\nb" and "a\nb" both give {"a", "b"}. Empty lines are kept.
        public static string[] splitString(string text)
        {
            return text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
        }

        /// <summary>
        /// Replaces the placeholder tokens set in VELRALIX_Defaults. Longer tokens go first, so a token that starts
        /// another one cannot cut it. An empty token, or a missing object, leaves its token in the text.
        /// </summary>
        public static string FormatMessage(string message, InteractiveObject focused)
        {
            VELRALIX_Defaults defaults = VELRALIX_Defaults.ii;
            Item selected = VELRALIX_Player.ii.SelectedInventoryObject;
            var tokens = new List<KeyValuePair<string, string>>();
            if (focused)
            {
                tokens.Add(new KeyValuePair<string, string>(defaults.FocusedObjNameVariable, focused.Name));
                tokens.Add(new KeyValuePair<string, string>(defaults.FocusedObjFriendlyNameVariable, focused.friendlyName));
                tokens.Add(new KeyValuePair<string, string>(defaults.FocusedObjArticleVariable, focused.article));
                Openable openable = focused.GetComponent<Openable>();
                if (openable)
                    tokens.Add(new KeyValuePair<string, string>(defaults.OpenableState, openable.State.ToString()));
            }
            if (selected)
            {
                tokens.Add(new KeyValuePair<string, string>(defaults.SelectedObjNameVariable, selected.getName()));
                tokens.Add(new KeyValuePair<string, string>(defaults.SelectedObjFriendlyNameVariable, selected.getFriendlyName()));
            }
            // Each token goes after every one at least as long, so tokens of one length keep their order.
            var sorted = new List<KeyValuePair<string, string>>();
            foreach (var token in tokens)
            {
                if (string.IsNullOrEmpty(token.Key))
                    continue;
                int i = 0;
                while (i < sorted.Count && sorted[i].Key.Length >= token.Key.Length)
                    i++;
                sorted.Insert(i, token);
            }
            foreach (var token in sorted)
            {
                message = message.Replace(token.Key, token.Value);
            }
            return message;
        }

        /// <summary>
        /// "[angry]Ok, that's enough" gives prefix angry and "Ok, that's enough"; "Fine. [sad]" gives suffix sad and
        /// "Fine.". Only ActorEmotions names count as tags; each emotion defaults to normal.
        /// </summary>
        public static ActorEmotionMessage GetEmotions(string message)
        {
            ActorEmotionMessage result = new ActorEmotionMessage();
            Match match;
            result.prefixEmotion = EmotionTag(message, @"^\s*\[(\w+)\]\s*", out match);
            if (match != null) message = message.Substring(match.Length);
            result.suffixEmotion = EmotionTag(message, @"\s*\[(\w+)\]\s*$", out match);
            if (match != null) message = message.Substring(0, match.Index);
            result.formattedMessage = message;
            return result;
        }

        // The emotion named by the tag the pattern finds, with its match; normal and null when there is none.
        static ActorEmotions EmotionTag(string message, string pattern, out Match match)
        {
            match = Regex.Match(message, pattern);
            if (match.Success && Enum.IsDefined(typeof(ActorEmotions), match.Groups[1].Value))
                return (ActorEmotions)Enum.Parse(typeof(ActorEmotions), match.Groups[1].Value);
            match = null;
            return ActorEmotions.normal;
        }

        /// <summary>
        /// Seconds a non-animated line stays: 6 words at 2 words per second give 3, kept between WordsPerSecondMin
        /// and WordsPerSecondMax.
        /// </summary>
        public static float GetWordsPerSecond(string text)
        {
            VELRALIX_GameOptions options = VELRALIX_GameOptions.ii;
            int words = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length;
            return Mathf.Clamp(words / options.ReadableWordsPerSecond, options.WordsPerSecondMin, options.WordsPerSecondMax);
        }

        // Without an entry in the defaults the member's own number is used: angry gives 13.
        public static int GetActorEmotionAnimatorID(ActorEmotions emotion)
        {
            int id;
            if (VELRALIX_Defaults.ii.ActorEmotionAnimatorID.TryGetValue(emotion, out id))
                return id;
            return (int)emotion;
        }

        public static Sprite GetUserPortrait(string user)
        {
            Sprite portrait;
            if (VELRALIX_Defaults.ii.UserPortraits.TryGetValue(user, out portrait))
                return portrait;
            return null;
        }
    }
}
