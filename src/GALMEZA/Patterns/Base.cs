using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace GALMEZA.Patterns
{
    /// <summary>
    /// Small shared helpers: files, web loading, XML, vectors, layers and fades.
    /// </summary>
    public static class Base
    {
        public enum SaveMode { Rewrite, Append }

        /// <summary>
        /// Downloads url as text; progress is reported each frame, then either error or data is called.
        /// </summary>
        public static IEnumerator WWWLoad(string url, Action<float> progress, Action<string> error, Action<string> data)
        {
            using (var request = UnityWebRequest.Get(url))
            {
                var operation = request.SendWebRequest();
                while (!operation.isDone)
                {
                    if (progress != null) progress(request.downloadProgress);
                    yield return null;
                }
                if (progress != null) progress(1f);
                if (!string.IsNullOrEmpty(request.error)) { if (error != null) error(request.error); }
                else if (data != null) data(request.downloadHandler.text);
            }
        }

        public static void SaveFile(byte[] bytes, string path, SaveMode mode)
        {
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory)) Directory.CreateDirectory(directory);
            using (var stream = new FileStream(path, mode == SaveMode.Append ? FileMode.Append : FileMode.Create))
                stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// The file's text, or null when there is no such file.
        /// </summary>
        public static string LoadFile(string path) => File.Exists(path) ? File.ReadAllText(path) : null;

        /// <summary>
        /// Parses the text of Vector3.ToString ("(1.00, 2.00, 3.00)"); null, empty or bad text gives def.
        /// </summary>
        public static Vector3 ToVector(this string text, Vector3 def = default(Vector3))
        {
            if (string.IsNullOrEmpty(text)) return def;
            var parts = text.Trim().TrimStart('(').TrimEnd(')').Split(',');
            if (parts.Length != 3) return def;
            var values = new float[3];
            for (int i = 0; i < 3; i++)
                if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i])) return def;
            return new Vector3(values[0], values[1], values[2]);
        }

        /// <summary>
        /// Each component clamped between min and max.
        /// </summary>
        public static Vector3 Clamp(this Vector3 value, Vector3 min, Vector3 max) =>
            new Vector3(Mathf.Clamp(value.x, min.x, max.x), Mathf.Clamp(value.y, min.y, max.y), Mathf.Clamp(value.z, min.z, max.z));

        /// <summary>
        /// Each component rounded to the nearest multiple of step.
        /// </summary>
        public static Vector3 Round(Vector3 value, float step) =>
            new Vector3(Mathf.Round(value.x / step) * step, Mathf.Round(value.y / step) * step, Mathf.Round(value.z / step) * step);

        /// <summary>
        /// Where value lies between min and max, 0..1 (clamped).
        /// </summary>
        public static float Percents(float value, float min, float max) => Mathf.InverseLerp(min, max, value);

        public static void SetLayer(GameObject gameObject, int layer) => gameObject.layer = layer;

        public static void SetLayer(this GameObject gameObject, LayerEnum layer) => gameObject.layer = (int)layer;

        public static void SetLayerRecursive(GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform) SetLayerRecursive(child.gameObject, layer);
        }

        /// <summary>
        /// Fades the image's alpha over a second: direction -1 from opaque to clear, otherwise from clear to opaque.
        /// </summary>
        public static IEnumerator AlphaFade(Image image, int direction)
        {
            const float duration = 1f;
            float from = direction < 0 ? 1f : 0f, to = 1f - from;
            var color = image.color;
            for (float time = 0; time < duration; time += Time.deltaTime)
            {
                color.a = Mathf.Lerp(from, to, time / duration);
                image.color = color;
                yield return null;
            }
            color.a = to;
            image.color = color;
        }

        public static string GetXML<T>(this T data) => XmlSerial.GetXML(data);

        public static T GetObjectFromXML<T>(this string xml) => XmlSerial.GetObjectFromXML<T>(xml);

        public static class XmlSerial
        {
            public static string GetXML<T>(T data)
            {
                using (var writer = new StringWriter())
                {
                    new XmlSerializer(typeof(T)).Serialize(writer, data);
                    return writer.ToString();
                }
            }

            /// <summary>
            /// The object read from the XML text; default when the text is empty.
            /// </summary>
            public static T GetObjectFromXML<T>(string xml)
            {
                if (string.IsNullOrEmpty(xml)) return default(T);
                using (var reader = new StringReader(xml)) return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }

            public static void WriteXml<T>(string path, T data) => SaveFile(System.Text.Encoding.UTF8.GetBytes(GetXML(data)), path, SaveMode.Rewrite);

            /// <summary>
            /// The object stored in the file; default when there is no file.
            /// </summary>
            public static T ReadXml<T>(string path) => GetObjectFromXML<T>(LoadFile(path));
        }
    }
}
