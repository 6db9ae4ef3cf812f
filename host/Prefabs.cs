// Does Unity's part: the prefabs the editor would hold, built with blank art.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class Prefabs
{
    /// <summary>
    /// DeclaredOnly makes each lookup see only the fields a type declares itself. Set and Fill
    /// climb BaseType on their own, so private fields declared in base classes are still reached.
    /// </summary>
    const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>
    /// worldPositionStays is false, so x and y are offsets in the parent's space and z is always 0.
    /// </summary>
    public static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>
    /// The arguments alternate as name, value, name, value. For example, Add&lt;Level&gt;(root,
    /// "m_scenery", s, "m_endTransform", e) sets two fields. A trailing name without a value makes
    /// fields[i + 1] throw IndexOutOfRangeException. Fields are set only after the component has
    /// been added.
    /// </summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2)
        {
            Set(c, (string)fields[i], fields[i + 1]);
        }
        return c;
    }

    /// <summary>
    /// The search runs from the runtime type down to its bases, and the first declaration found
    /// wins. A name that no type in the chain declares throws MissingFieldException with the
    /// runtime type's name. A value of the wrong type makes SetValue throw.
    /// </summary>
    static void Set(object target, string name, object value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, FIELDS);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        throw new MissingFieldException(target.GetType().Name, name);
    }

    /// <summary>
    /// The component is a UnityEngine.UI Text, not TextMeshPro. The GameObject is returned so
    /// callers can pass it as a GameObject field or add more components to it.
    /// </summary>
    public static GameObject Text(GameObject parent, string name, string text)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<Text>().text = text;
        return go;
    }

    /// <summary>
    /// Gives every unassigned serialized reference of the object's own components a blank child named
    /// after the field, and empty arrays, lists and strings, as a saved Unity object has.
    /// </summary>
    public static void Fill(GameObject go, params string[] keepEmpty)
    {
        // Only the MonoBehaviours on this object are visited, not those on its children. Children
        // created for component fields are filled through the recursive call further down.
        foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>())
        {
            Fill(c, keepEmpty);
        }
    }

    static void Fill(MonoBehaviour c, string[] keepEmpty)
    {
        // The climb stops at the first engine type, so only the game's own classes are touched,
        // including their non-engine base classes. Because c is a MonoBehaviour, the loop always
        // ends there at the latest.
        for (Type t = c.GetType(); !IsEngine(t); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(FIELDS))
            {
                // A field counts as serialized when it is public or marked [SerializeField], not
                // [NonSerialized] and not readonly.
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized || f.IsInitOnly)
                {
                    continue;
                }
                Type ft = f.FieldType;
                // Only null values are replaced. Fields already set by Add keep their values,
                // which is why callers run Fill after Add.
                object value = f.GetValue(c);
                if (ft.IsArray)
                {
                    if (value == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (value == null) f.SetValue(c, Activator.CreateInstance(ft));
                }
                else if (ft == typeof(string))
                {
                    if (value == null) f.SetValue(c, string.Empty);
                }
                else if ((ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) && !ft.IsAbstract
                    && (UnityEngine.Object)value == null && Array.IndexOf(keepEmpty, f.Name) < 0)
                {
                    // The child is named after the field, for example "m_scenery".
                    GameObject child = Child(c.gameObject, f.Name);
                    if (ft == typeof(GameObject))
                    {
                        f.SetValue(c, child);
                    }
                    else if (ft == typeof(Transform))
                    {
                        f.SetValue(c, child.transform);
                    }
                    else
                    {
                        // The new component's own references are filled in turn through
                        // Fill(child). This can nest to any depth.
                        f.SetValue(c, child.AddComponent(ft));
                        Fill(child);
                    }
                }
            }
        }
    }

    static bool IsEngine(Type t)
    {
        // A missing namespace becomes empty, so types in the global namespace count as the game's
        // own. "UnityEngine" as a prefix also covers UnityEngine.UI.
        string ns = t.Namespace ?? string.Empty;
        return t == typeof(MonoBehaviour) || ns.StartsWith("UnityEngine") || ns == "TMPro";
    }

    #region Level pieces

    /// <summary>
    /// A sprite 1 x 1 scaled to w x h with a trigger box over it.
    /// </summary>
    static GameObject Box(GameObject parent, string name, float x, float y, float w, float h, string tag = null)
    {
        GameObject go = Child(parent, name, x, y);
        if (tag != null)
        {
            go.tag = tag;
        }
        // The collider is 1 x 1 in local space, so after scaling it matches the sprite. With w = 5
        // and h = 0.5 the box covers 5 by 0.5 in the parent's space.
        go.transform.localScale = new Vector3(w, h, 1f);
        go.AddComponent<SpriteRenderer>();
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = Vector2.one;
        box.isTrigger = true;
        return go;
    }

    static GameObject Gate(GameObject scenery, float y, bool redLeft)
    {
        GameObject gate = Child(scenery, "Gate", 0f, y);
        foreach (string tag in new[] { "Red", "Blue" })
        {
            // With redLeft true, Red gives true == true and sits at -2.5, while Blue gives false
            // == true and sits at 2.5. The two 5-wide halves together span -5 to 5.
            float x = (tag == "Red") == redLeft ? -2.5f : 2.5f;
            // Each half carries its colour as both its name and its tag.
            GameObject half = Box(gate, tag, x, 0f, 5f, 0.5f, tag);
            Add<Block>(half, "m_spriteRenderer", half.GetComponent<SpriteRenderer>());
            Fill(half);
        }
        return gate;
    }

    static GameObject Wall(GameObject scenery, string name, float x, float y, float w, float h)
    {
        GameObject go = Box(scenery, name, x, y, w, h);
        Add<LevelObstruction>(go, "m_spriteRenderer", go.GetComponent<SpriteRenderer>());
        return go;
    }

    /// <summary>
    /// A chunk: the Level on the root at its start, the scenery under it, the end transform at
    /// local height length.
    /// </summary>
    static GameObject Chunk(string name, float length, out GameObject scenery)
    {
        // The root sits at its chunk's start and End sits length above it. Callers place pieces
        // under scenery through the out parameter.
        GameObject root = Engine.CreatePrefab(name);
        scenery = Child(root, "Scenery");
        GameObject end = Child(root, "End", 0f, length);
        Add<Level>(root, "m_scenery", scenery.transform, "m_endTransform", end.transform);
        return root;
    }

    public static GameObject[] LevelChunks()
    {
        GameObject scenery;
        GameObject gates = Chunk("gates", 16f, out scenery);
        Gate(scenery, 6f, true);
        Gate(scenery, 12f, false);

        GameObject still = Chunk("static", 12f, out scenery);
        Wall(scenery, "Pillar", 0f, 6f, 1f, 1.5f);

        GameObject moving = Chunk("moving", 12f, out scenery);
        GameObject slider = Wall(scenery, "Slider", -3.5f, 6f, 1f, 1f);
        Add<MoveableObject>(slider, "m_vector", new Vector3(2.5f, 0f, 0f), "m_speed", 2f, "m_pauseTime", 0.5f);

        GameObject rotating = Chunk("rotating", 12f, out scenery);
        GameObject spinner = Wall(scenery, "Spinner", 0f, 6f, 1.2f, 0.3f);
        Add<RotatingConstantObject>(spinner, "m_settings", new[] { new Vector2(90f, 4f), new Vector2(-90f, 4f) });

        // The tutorial comes first. Scene passes the chunks to LevelManager in this order.
        return new[] { Tutorial(), gates, still, moving, rotating };
    }

    /// <summary>
    /// The first level: a hint to hold, a narrow gap to line the balls up for, a pillar to pass side
    /// by side and swapped gates to turn half way round for.
    /// </summary>
    static GameObject Tutorial()
    {
        GameObject scenery;
        GameObject root = Chunk("tutorial", 24f, out scenery);
        // GapLeft spans -5.45 to -0.45 and GapRight spans 0.45 to 5.45, leaving a 0.9-wide gap
        // centred at x = 0.
        Wall(scenery, "GapLeft", -2.95f, 8f, 5f, 0.6f);
        Wall(scenery, "GapRight", 2.95f, 8f, 5f, 0.6f);
        Wall(scenery, "Pillar", 0f, 14f, 1f, 0.6f);
        // redLeft false puts Blue on the left and Red on the right.
        Gate(scenery, 20f, false);

        GameObject[] hints = new GameObject[4];
        TextMeshPro[] texts = new TextMeshPro[4];
        for (int i = 0; i < hints.Length; i++)
        {
            // The hints stand at heights 4, 10, 16 and 22. All of them start inactive.
            hints[i] = Child(root, "Hint" + i, 0f, 4f + 6f * i);
            texts[i] = Child(hints[i], "Text").AddComponent<TextMeshPro>();
            hints[i].SetActive(false);
        }
        Add<Tutorial>(root, "m_level", root.GetComponent<Level>(), "m_tutorialReduceSpeed", 0.25f,
            "m_moveDistanceTriggerTutorial0", 0.5f, "m_moveDistanceTriggerTutorialHideTutorial0", 3f,
            "m_moveDistanceTriggerTutorial1", 4f, "m_moveDistanceTriggerTutorial2", 10f, "m_moveDistanceTriggerTutorial3", 16f,
            "m_tutorialTapping", hints[0], "m_tutorial1", hints[1], "m_tutorial2", hints[2], "m_tutorial3", hints[3],
            "m_tappingTutorialOffset", 2f, "m_textMesh", texts);
        // Fill runs last so the Level and Tutorial keep the values given above and only their
        // remaining references get blanks.
        Fill(root);
        return root;
    }

    /// <summary>
    /// The rotator turns as a whole: two ball containers one unit either side of its centre, ball
    /// one on the left.
    /// </summary>
    public static GameObject Player()
    {
        GameObject root = Engine.CreatePrefab("Player");
        Add<PlayerRotator>(root, "m_rotatorTransform", root.transform,
            "m_ball1Container", Child(root, "BallOne", -1f, 0f).transform, "m_ball2Container", Child(root, "BallTwo", 1f, 0f).transform);
        return root;
    }

    public static Ball Ball(string theme, Ball.Type type)
    {
        // The name joins the theme and the enum name, for example "hexagon_RED".
        GameObject root = Engine.CreatePrefab(theme + "_" + type);
        SpriteRenderer sprite = root.AddComponent<SpriteRenderer>();
        root.AddComponent<CircleCollider2D>().isTrigger = true;
        root.AddComponent<Rigidbody2D>();
        Child(root, "Trail").AddComponent<TrailRenderer>();
        Child(root, "Sparkle").AddComponent<ParticleSystem>();
        // The ball's own fields are set before Fill, so the renderer given here is kept.
        Ball ball = Add<Ball>(root, "m_type", type, "m_renderer", sprite, "m_sortingLayerNameForTrailRenderers", "Default");
        Fill(root);
        return ball;
    }

    public static GameObject Crack()
    {
        GameObject root = Engine.CreatePrefab("Crack");
        root.AddComponent<SpriteRenderer>();
        root.AddComponent<Crack>();
        return root;
    }

    public static CollisionParticles CollisionParticles()
    {
        GameObject root = Engine.CreatePrefab("CollisionParticles");
        Child(root, "Burst").AddComponent<ParticleSystem>();
        return root.AddComponent<CollisionParticles>();
    }

    public static GameObject WinnerBlock()
    {
        GameObject root = Engine.CreatePrefab("WinnerBlock");
        root.tag = "Winner";
        root.AddComponent<SpriteRenderer>();
        BoxCollider2D box = root.AddComponent<BoxCollider2D>();
        // The trigger is 10 wide and 1 tall at the root's scale, matching the 10-unit span of a
        // gate.
        box.size = new Vector2(10f, 1f);
        box.isTrigger = true;
        root.AddComponent<UI.UIAnimator>();
        root.AddComponent<LevelCompleteEffect>();
        return root;
    }

    public static GameObject StartNumber()
    {
        GameObject root = Engine.CreatePrefab("StartNumber");
        // StartBlock and LevelNumber share the root. Each reads its own child Text, and both Texts
        // start empty.
        Add<StartBlock>(root, "m_spriteRenderer", root.AddComponent<SpriteRenderer>(), "m_numberText", Text(root, "Number", "").GetComponent<Text>());
        Add<LevelNumber>(root, "m_level", Text(root, "Level", "").GetComponent<Text>());
        return root;
    }

    #endregion
}
