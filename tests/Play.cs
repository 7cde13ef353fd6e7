using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Starts the game through the host as a fresh launch: the host, the game and the stand-ins load in a
/// context of their own, with a save file, a log and a social graph in a folder of the test's own.
/// </summary>
sealed class Play
{
    sealed class Launch : AssemblyLoadContext
    {
        public Launch() : base(true) { }

        protected override Assembly Load(AssemblyName name) =>
            name.Name is "Host" or "Game" or "Stubs" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
    }

    readonly Launch launch = new Launch();
    readonly object session;
    readonly string folder = Directory.CreateTempSubdirectory("jump").FullName;

    public string Screen { get; private set; }
    public string SaveFile => Path.Combine(folder, "save.txt");
    public string Log => File.ReadAllText(Path.Combine(folder, "game.log"));

    /// <param name="save">Saved-game lines "key=value" present before the start.</param>
    /// <param name="graph">The social graph's JSON, if any.</param>
    public Play(string scene, string save = null, string graph = null, string language = "English", Action<Play> before = null)
    {
        if (save != null) File.WriteAllLines(SaveFile, save.Split(';').Select(l => l.Replace('=', '\t')));
        var args = new[] { scene, "--save", SaveFile, "--log", Path.Combine(folder, "game.log"), "--language", language };
        if (graph != null)
        {
            File.WriteAllText(Path.Combine(folder, "graph.json"), graph);
            args = args.Concat(new[] { "--graph", Path.Combine(folder, "graph.json") }).ToArray();
        }
        before?.Invoke(this);
        session = Activator.CreateInstance(Type("Session"), new object[] { args });
        Screen = Session("Screen");
    }

    string Session(string method, params object[] args) => (string)session.GetType().GetMethod(method).Invoke(session, args);

    public Type Type(string name) => new[] { "Host", "Game", "Stubs" }
        .Select(a => launch.LoadFromAssemblyName(new AssemblyName(a)).GetType(name)).First(t => t != null);

    /// <summary>Sets a static property of a stand-in, as a test's own call.</summary>
    public void Set(string type, string property, object value) => Type(type).GetProperty(property).SetValue(null, value);

    /// <summary>Calls a static method of a stand-in, as a test's own call.</summary>
    public void Call(string type, string method, params object[] args) => Type(type).GetMethod(method).Invoke(null, args);

    public bool Quit => (bool)session.GetType().GetProperty("Quit").GetValue(session);

    public string Do(params string[] commands)
    {
        foreach (var command in commands) Screen = Session("Run", command);
        return Screen;
    }

    public bool Shows(string line) => Screen.Split('\n').Contains(line);

    public void AssertShows(params string[] lines)
    {
        foreach (var line in lines) Assert.True(Shows(line), "missing \"" + line + "\" in\n" + Screen);
    }

    public string Saved(string key) => !File.Exists(SaveFile) ? null : File.ReadAllLines(SaveFile).Select(l => l.Split('\t')).FirstOrDefault(p => p[0] == key)?[1];

    public int Number(string label) => int.Parse(Regex.Match(Screen, "^text " + label + ": (-?\\d+)", RegexOptions.Multiline).Groups[1].Value);

    /// <summary>Where the player, or a box by its name, stands (x, z) on the screen.</summary>
    public (float x, float z) Position(string what)
    {
        var m = Regex.Match(Screen, "^(player|box|boxS) " + (what == "player" ? "" : what + " ") + ".*at \\((-?[\\d.]+), (-?[\\d.]+)\\)", RegexOptions.Multiline);
        Assert.True(m.Success && (what != "player" || m.Groups[1].Value == "player"), what + " not on the screen:\n" + Screen);
        return (float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture));
    }

    /// <summary>Holds for the time that carries the player to the next box's centre plus extra units.</summary>
    public string Hold(float extra = 0)
    {
        var (px, pz) = Position("player");
        var (nx, nz) = Position("nextCube");
        float distance = Math.Abs(nx - px) + Math.Abs(nz - pz) + extra;
        return Do(string.Format(CultureInfo.InvariantCulture, "hold {0:F4}", distance / 20));
    }

    public string Jump(float extra = 0, float wait = 1)
    {
        Hold(extra);
        return Do("wait " + wait.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>The height of a box's top, as the screen shows it.</summary>
    public float Top(string box) => float.Parse(Regex.Match(Screen, "^boxS? " + box + " .* top ([\\d.]+)", RegexOptions.Multiline).Groups[1].Value, CultureInfo.InvariantCulture);

    /// <summary>A box's look, as the screen shows it.</summary>
    public string Look(string box) => Regex.Match(Screen, "^boxS? " + box + " (\\w+) at", RegexOptions.Multiline).Groups[1].Value;

    /// <summary>Jumps to the next box's centre until the score reaches at least the given value.</summary>
    public void PlayTo(int score)
    {
        for (int i = 0; i < 40 && Number("Score") < score; i++) Jump();
        Assert.True(Number("Score") >= score, Screen);
    }

    /// <summary>An object of the running scene, for the scene pieces that show nothing on the screen.</summary>
    public dynamic Object(string name) => ((System.Collections.IEnumerable)Type("UnityEngine.Engine").GetProperty("Objects").GetValue(null))
        .Cast<dynamic>().FirstOrDefault(o => o.name == name);

    public dynamic Component(string objectName, string type)
    {
        dynamic go = Object(objectName);
        return go?.GetType().GetMethod("GetComponent", System.Type.EmptyTypes).MakeGenericMethod(Type(type)).Invoke(go, null);
    }
}
