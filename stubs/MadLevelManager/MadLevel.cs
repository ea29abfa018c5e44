// Replacement for Mad Level Manager's MadLevel: the order, types and groups of the levels come from
// Resources/MadLevelConfiguration.json, and loading a level is a scene load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace MadLevelManager
{
    public static class MadLevel
    {
        public enum Type
        {
            Other,
            Level,
        }

        public class Entry
        {
            public string name;
            public Type type;
            public int group;
            public bool locked;
        }

        // The configuration's entries, in order.
        public static readonly List<Entry> configuration = JsonSerializer.Deserialize<List<Entry>>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "MadLevelConfiguration.json")),
            new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } });

        public static string currentLevelName
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        static int CurrentIndex
        {
            get { return configuration.FindIndex(entry => entry.name == currentLevelName); }
        }

        static Entry Next(Type? type)
        {
            return configuration.Skip(CurrentIndex + 1).FirstOrDefault(entry => type == null || entry.type == type);
        }

        static Entry Previous(Type type)
        {
            return configuration.Take(CurrentIndex).LastOrDefault(entry => entry.type == type);
        }

        public static void LoadLevelByName(string levelName)
        {
            if (configuration.Any(entry => entry.name == levelName))
            {
                SceneManager.LoadScene(levelName);
            }
            else
            {
                Debug.LogError("There is no level named " + levelName);
            }
        }

        public static void ReloadCurrent()
        {
            LoadLevelByName(currentLevelName);
        }

        public static bool HasNext(Type type)
        {
            return Next(type) != null;
        }

        public static string GetNextLevelName(Type type)
        {
            return Next(type).name;
        }

        public static void LoadNext(Type type)
        {
            LoadLevelByName(Next(type).name);
        }

        public static void LoadNext()
        {
            LoadLevelByName(Next(null).name);
        }

        public static bool HasNextInGroup()
        {
            Entry next = Next(null);
            return next != null && next.type == Type.Level && next.group == configuration[CurrentIndex].group;
        }

        public static bool HasPrevious(Type type)
        {
            return Previous(type) != null;
        }

        public static void LoadPrevious(Type type)
        {
            LoadLevelByName(Previous(type).name);
        }
    }
}
