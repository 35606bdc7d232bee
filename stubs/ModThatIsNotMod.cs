// Stand-in for the mod library (ModThatIsNotMod): component registration, the field values that a
// level saved for a component, and the player rig found in the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using StressLevelZero.Rig;
using UnhollowerRuntimeLib;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ModThatIsNotMod
{
    public static class Player
    {
        public static bool handsExist => GetRigManager() != null;

        public static GameObject GetRigManager() => Object.FindObjectOfType<RigManager>()?.gameObject;
    }
}

namespace ModThatIsNotMod.MonoBehaviours
{
    public static class CustomMonoBehaviourHandler
    {
        private static readonly Dictionary<(GameObject, Type), IDictionary<string, string>> savedValues = new Dictionary<(GameObject, Type), IDictionary<string, string>>();

        public static void RegisterMonoBehaviourInIl2Cpp<T>() where T : MonoBehaviour => ClassInjector.RegisterTypeInIl2Cpp<T>();

        /// <summary>
        /// What the level saved for a component of type T on that object: field names and their text.
        /// </summary>
        public static void SaveFieldValues<T>(GameObject gameObject, IDictionary<string, string> values) where T : MonoBehaviour =>
            savedValues[(gameObject, typeof(T))] = values;

        /// <summary>
        /// Fills the component's public fields from the saved text, each turned into the field's type.
        /// A field with no saved value keeps its default.
        /// </summary>
        public static void SetFieldValues(MonoBehaviour component)
        {
            if (!savedValues.TryGetValue((component.gameObject, component.GetType()), out IDictionary<string, string> values))
            {
                return;
            }
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (values.TryGetValue(field.Name, out string text))
                {
                    field.SetValue(component, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, text) : Convert.ChangeType(text, field.FieldType, CultureInfo.InvariantCulture));
                }
            }
        }
    }
}
