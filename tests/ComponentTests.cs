/*
 * Puts live copies of the example prefab, and of objects assembled in code, through stepped
 * frames, then checks the position, tint, timing or callback each component produces. Spawn loads
 * and instantiates the prefab, Part finds children by slash paths and fails at once when one is
 * missing, and Step advances a span of time in 1/30 s frames. Done destroys the objects and steps
 * one more frame, because Unity's Destroy only takes effect at the end of a frame. Drags and
 * clicks go through UICamera, and the expected numbers follow from the sizes, speeds and timings
 * noted beside each assert.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

// The components that no code of the game creates run on the objects they are put on: those of the
// README's example scene (Resources/Examples/Components.bundle, as the player's "spawn" loads it), and
// those the game's frames add in code, put on an object the way the frame does. Frames are stepped
// with the player loop and each component's work is checked.
[Collection("engine")]
public class ComponentTests
{
    /// <summary>
    /// One frame of game time, the same 1/30 s the boot uses.
    /// </summary>
    const float Frame = 1f / 30f;

    // A live copy of the example scene.
    static GameObject Spawn()
    {
        // Resources.Load gives null for a missing asset, and the assert turns that into a clear
        // failure before Instantiate is reached.
        var prefab = (GameObject)Resources.Load("Examples/Components");
        Assert.NotNull(prefab);
        return UnityEngine.Object.Instantiate(prefab);
    }

    static void Step(float seconds)
    {
        // The small tolerance keeps float drift from adding a frame. For Step(0.5f), fifteen sums
        // of 1/30 land at or just under 0.5, and without the tolerance a sixteenth frame could
        // run.
        for (float t = 0f; t < seconds - 0.0001f; t += Frame) PlayerLoop.Step(Frame);
    }

    static Transform Part(GameObject scene, string path)
    {
        Transform t = scene.transform.Find(path);
        Assert.NotNull(t);
        return t;
    }

    static void Done(GameObject go)
    {
        UnityEngine.Object.Destroy(go);
        // One more frame lets the deferred Destroy finish before the next test.
        PlayerLoop.Step(Frame);
    }

    [Fact]
    public void DemoEffectsSpinScrollFlyAndAreDestroyedOnTime()
    {
        GameObject scene = Spawn();
        Transform ring = Part(scene, "Ring"), comet = Part(scene, "Comet"), spark = Part(scene, "Spark");
        Renderer stream = Part(scene, "Stream").renderer;
        Step(0.5f);

        // After 0.5 s at 90° a second, the angle is 45°.
        Assert.InRange(ring.localEulerAngles.z, 44f, 46f);                       // 90°/s about z
        Assert.Equal(Time.time * 0.5f, stream.sharedMaterial.GetTextureOffset("_MainTex").x, 3);
        // After 0.5 s at 10 units a second, the position is 5 units.
        Assert.InRange(comet.localPosition.x, 4.9f, 5.1f);                       // 10 units/s along x
        // A destroyed object converts to false, which is how these asserts test whether it still
        // exists.
        Assert.True(spark);
        // The total is now 1.1 s, just past the spark's 1 s lifetime. The next Step brings the
        // total to 2.1 s.
        Step(0.6f);
        Assert.False(spark);                                                      // time = 1 s
        Assert.True(comet);
        Step(1f);
        Assert.False(comet);                                                      // destroyTime = 2 s
        Done(scene);
    }

    [Fact]
    public void DemoAnimationsPlayAtTheirSpeedAndTheTrailTakesItsTint()
    {
        GameObject scene = Spawn();
        Animation take = Part(scene, "Take").animation;
        GameObject dancer = Part(scene, "Dancer").gameObject;
        var trail = Part(scene, "Trail").GetComponent<TrailRenderer>();
        var tint = Part(scene, "Trail").GetComponent<Trail_alpha>();
        Step(0.1f);

        Assert.True(take.IsPlaying("Take 001"));
        Assert.Equal(2f, take["Take 001"].speed);
        // At speed 2, 0.1 s of frames advances the clip about 0.2 s.
        Assert.InRange(take["Take 001"].time, 0.19f, 0.22f);                     // 0.1 s at speed 2
        Assert.False(dancer.animation.IsPlaying("Dance"));
        UICamera.Click(dancer);                                                  // its button calls playAni
        Assert.True(dancer.animation.IsPlaying("Dance"));

        Assert.Equal(new Color(1f, 0.5f, 0f, 0.5f), trail.material.GetColor("_TintColor"));
        tint.TintColor = new Color(1f, 0.5f, 0f, 0.1f);                         // the clip fades the tint
        PlayerLoop.Step(Frame);
        Assert.Equal(0.1f, trail.material.GetColor("_TintColor").a);
        Done(scene);
    }

    [Fact]
    public void ShowFpsWritesTheFrameRateIntoItsLabelEachSecond()
    {
        GameObject scene = Spawn();
        var clock = System.Diagnostics.Stopwatch.StartNew();
        // Real time is spent here with 20 ms sleeps because the label is written once per
        // wall-clock second. Stepping alone would pass too little real time.
        while (clock.Elapsed.TotalSeconds < 1.2)
        {
            PlayerLoop.Step(Frame);
            Thread.Sleep(20);
        }
        GameObject display = GameObject.Find("FPS Display");
        Assert.NotNull(display);
        // Matches text such as a one-decimal millisecond figure, a space, then a two-decimal FPS
        // figure.
        Assert.Matches(@"^\d+\.\dms \d+\.\d\dFPS$", display.guiText.text);
        Assert.Equal(50, display.guiText.fontSize);
        Done(scene);                                                             // OnDisable takes the label away
        Assert.False(display);
    }

    [Fact]
    public void StarLightsThenItsBurstGoesOut()
    {
        GameObject scene = Spawn();
        GameObject star = Part(scene, "Stars/Star").gameObject, burst = Part(scene, "Stars/Fx2").gameObject;
        Assert.False(star.activeSelf);
        Assert.True(burst.activeSelf);
        // At 1.6 s the star is on. After 1.5 s more, at 3.1 s, the burst has switched off.
        Step(1.6f);
        Assert.True(star.activeSelf);
        Assert.True(burst.activeSelf);
        Step(1.5f);
        Assert.False(burst.activeSelf);
        Done(scene);
    }

    [Fact]
    public void TextureAnimationWalksTheTilesAndFxActiveReplaysTheEffect()
    {
        GameObject scene = Spawn();
        Material tiles = Part(scene, "Tiles").renderer.material;
        PlayerLoop.Step(Frame);
        // A scale of 1/8 by 1/5 shows one tile of an 8 by 5 grid.
        Assert.Equal(new Vector2(1f / 8f, 1f / 5f), tiles.GetTextureScale("_MainTex"));
        var seen = new HashSet<Vector2>();
        for (int i = 0; i < 30; i++)
        {
            PlayerLoop.Step(0.1f);                                               // 10 frames a second
            seen.Add(tiles.GetTextureOffset("_MainTex"));
        }
        // Thirty 0.1 s steps should land on almost as many different tiles. Every vertical offset
        // stays within the five rows, from 0 to 0.8.
        Assert.True(seen.Count >= 25);
        foreach (Vector2 o in seen) Assert.InRange(o.y, -0.001f, 0.801f);

        GameObject activity = Part(scene, "Activity").gameObject;
        Animation fx = Part(scene, "Activity/huodongFX02").animation;
        Step(0.6f);
        Assert.False(fx.isPlaying);                                              // the burst has played once
        UICamera.Click(activity);                                                // ReActive
        Assert.True(fx.isPlaying);
        Done(scene);
    }

    [Fact]
    public void FrameEdgeComposesAroundItsCentreAndSortEdgeAroundItsBackground()
    {
        GameObject scene = Spawn();
        GameObject frame = Part(scene, "UI/Frame").gameObject, edge = Part(scene, "UI/Edge").gameObject;
        PlayerLoop.Step(Frame);
        UICamera.Click(frame);                                                   // Compose
        // A 100 x 80 frame: corners of 10, bars of 80 x 10 and 10 x 30.
        Assert.Equal(new Vector3(-50f, 40f, 0f), Part(scene, "UI/Frame/topEdges/top0").localPosition);
        Assert.Equal(new Vector3(40f, 40f, 0f), Part(scene, "UI/Frame/topEdges/top2").localPosition);
        Assert.Equal(new Vector3(-40f, -40f, 0f), Part(scene, "UI/Frame/bottomEdges/bottom1").localPosition);
        Assert.Equal(new Vector3(-50f, 0f, 0f), Part(scene, "UI/Frame/leftEdges/left1").localPosition);
        Assert.Equal(new Vector3(50f, 30f, 0f), Part(scene, "UI/Frame/rightEdges/right0").localPosition);
        Assert.Equal(UIWidget.Pivot.TopRight, Part(scene, "UI/Frame/rightEdges/right0").GetComponent<UISprite>().pivot);
        Transform center = Part(scene, "UI/Frame/center");
        Assert.Equal(new Vector3(80f, 60f, 1f), center.localScale);
        Assert.Equal(new Vector3(-40f, 30f, 0f), center.localPosition);          // top-left of an 80 x 60 centre
        Assert.Equal(UIWidget.Pivot.TopLeft, center.GetComponent<UISprite>().pivot);

        UICamera.Click(edge);                                                    // Sort
        // A 200 by 100 background puts the side edges at x ±100 and the top and bottom at y ±50.
        Assert.Equal(new Vector3(200f, 100f, 0f), Part(scene, "UI/Edge/back").localScale);
        Assert.Equal(new Vector3(-100f, 40f, 0f), Part(scene, "UI/Edge/leftEdges/left0").localPosition);
        Assert.Equal(new Vector3(100f, 0f, 0f), Part(scene, "UI/Edge/rightEdges/right1").localPosition);
        Assert.Equal(new Vector3(0f, 50f, 0f), Part(scene, "UI/Edge/topEdges/top1").localPosition);
        Assert.Equal(new Vector3(-80f, -50f, 0f), Part(scene, "UI/Edge/bottomEdges/bottom0").localPosition);
        Done(scene);
    }

    // A drag on a collider that forwards the touch to the effect, as the view's drag area does.
    static GameObject DragArea(GameObject scene, Action<bool> press, Action<Vector2> drag)
    {
        // NGUI only sends touches to objects with colliders, and UIEventListener.Get attaches the
        // listener to the object.
        var area = new GameObject("DragArea");
        area.transform.SetParent(Part(scene, "UI"), false);
        area.AddComponent<BoxCollider>();
        UIEventListener listener = UIEventListener.Get(area);
        listener.onPress = (go, pressed) => press(pressed);
        listener.onDrag = (go, delta) => drag(delta);
        return area;
    }

    [Fact]
    public void CardCameraSnapsToTheCardItWasDraggedTowards()
    {
        GameObject scene = Spawn();
        Transform cam = Part(scene, "UI/CardCamera");
        var effect = cam.GetComponent<NGUIDragEffect>();
        int page = -1;
        // Records the page index that the effect reports when it settles.
        effect.m_CallbackPage = i => page = i;
        PlayerLoop.Step(Frame);                                                  // ResetIdx: home page 0
        Assert.Equal(0f, cam.localPosition.x);
        Assert.Equal(0.5f, Part(scene, "UI/Cards/1").localScale.x, 3);          // a card away is half size

        GameObject area = DragArea(scene, effect.Press, effect.Drag);
        // A drag of only 120 units still settles on card 1, which puts the camera 300 units to the
        // right.
        UICamera.Drag(area, new Vector2(-120f, 0f));                            // a short drag to the left
        Step(1f);
        Assert.Equal(300f, cam.localPosition.x, 1);
        Assert.Equal(1, effect.CurIdx);
        Assert.Equal(1, page);
        Assert.Equal(1f, Part(scene, "UI/Cards/1").localScale.x, 2);
        Done(scene);
    }

    [Fact]
    public void CarouselTurnsOnToTheNextNodeAfterTheTouchIsLifted()
    {
        GameObject scene = Spawn();
        var effect = Part(scene, "UI/Carousel").GetComponent<NGUIDragCycleEffect>();
        int front = -1;
        effect.NodeChangeTouchUpCallback = i => front = i;
        PlayerLoop.Step(Frame);                                                  // ResetIdx: node 0 in front
        Transform hero1 = Part(scene, "UI/Carousel/NodeObjList/Hero1");
        // Nodes sit 200 units apart, and node 0 is centred at the start.
        Assert.Equal(200f, hero1.localPosition.x);

        GameObject area = DragArea(scene, effect.Press, effect.Drag);
        // After the release, each node moves one slot left: Hero1 comes from 200 to the centre and
        // Hero0 goes to −200.
        UICamera.Drag(area, new Vector2(-60f, 0f));
        Step(0.5f);                                                              // it goes on at UpSpeed
        Assert.Equal(1, front);
        Assert.Equal(0f, hero1.localPosition.x);
        Assert.Equal(1f, hero1.localScale.x);
        Assert.Equal(-200f, Part(scene, "UI/Carousel/NodeObjList/Hero0").localPosition.x);
        Done(scene);
    }

    [Fact]
    public void BossMapLayersScrollAtTheirOwnSpeeds()
    {
        GameObject scene = Spawn();
        Transform far = Part(scene, "UI/BossMap/Far"), mid = Part(scene, "UI/BossMap/Mid"), near = Part(scene, "UI/BossMap/Near");
        PlayerLoop.Step(Frame);
        // There is no Step before the asserts, because the layers move during the drag itself. A
        // 100-unit drag moves the far layer 1/4, the middle layer 1/2 and the near layer 1.
        UICamera.Drag(Part(scene, "UI/BossMap/Near/Ground").gameObject, new Vector2(100f, 0f));
        Assert.Equal(25f, far.localPosition.x, 2);
        Assert.Equal(50f, mid.localPosition.x, 2);
        Assert.Equal(100f, near.localPosition.x, 2);
        Done(scene);
    }

    [Fact]
    public void ScrollPageListenerTurnsPagesOnAWideSwipeOnly()
    {
        // As StageInfoFrame sets up its drag area.
        var area = new GameObject("DragColliderPan");
        area.AddComponent<BoxCollider>();
        ScrollPageListener listener = area.AddComponent<ScrollPageListener>();
        int next = 0, front = 0;
        listener.onNext = () => next++;
        listener.onFront = () => front++;
        PlayerLoop.Step(Frame);
        // Only the two 150-unit swipes turn pages, left for next and right for front. The 60-unit
        // drag turns nothing.
        UICamera.Drag(area, new Vector2(-150f, 0f));
        UICamera.Drag(area, new Vector2(60f, 0f));
        UICamera.Drag(area, new Vector2(150f, 0f));
        Assert.Equal(1, next);
        Assert.Equal(1, front);
        Done(area);
    }

    [Fact]
    public void YellowMaskAlphaFadesOutAndBackIn()
    {
        // As StageInfoFrame puts a yellow board behind a repeatable stage's icon.
        var panel = new GameObject("Container");
        panel.AddComponent<UIPanel>();
        var board = new GameObject("IconBg");
        board.transform.parent = panel.transform;
        UITexture texture = board.AddComponent<UITexture>();
        texture.material = new Material(Shader.Find("Custom/YellowMask"));
        board.AddComponent<ChangeYellowMaskAlpha>();
        PlayerLoop.Step(Frame);
        // The alpha is read from the panel's clipped draw-call material, not from the texture's
        // own material.
        Material clipped = panel.GetComponent<UIPanel>().drawCalls[0].clipedMaterial;
        Step(1f);
        Assert.InRange(clipped.GetFloat("_Alpha"), 0.45f, 0.55f);
        Step(1.5f);
        // The alpha falls from 1 to 0 over 2 s, so it is 0.5 at 1 s. At 2.5 s it is halfway back
        // up the next 0.5 s, about 0.25.
        Assert.InRange(clipped.GetFloat("_Alpha"), 0.2f, 0.3f);                 // down to 0 at 2 s, then up
        Done(panel);
    }

    [Fact]
    public void FxAniSendsEachMessageAtItsTimeAndWaitsWhilePaused()
    {
        // As ResLoader gives an effect without one its FxAni.
        var fx = new GameObject("fx");
        FxAni ani = fx.AddComponent<FxAni>();
        ani.StrMsgs = new[] { "hit", "end" };
        ani.Times = new[] { 0.2f, 0.5f };
        var got = new List<string>();
        ani.EventCallback = got.Add;
        // After 0.3 s only the 0.2 s message is due.
        Step(0.3f);
        Assert.Equal(new[] { "hit" }, got);
        ani.Pause();
        Step(0.5f);
        Assert.Equal(new[] { "hit" }, got);
        ani.Resume();
        // Paused time does not count, so 0.3 + 0.3 = 0.6 s of running time passes the 0.5 s mark.
        // The last Step shows that no message repeats.
        Step(0.3f);
        Assert.Equal(new[] { "hit", "end" }, got);
        Step(0.3f);
        Assert.Equal(2, got.Count);
        Done(fx);
    }

    [Fact]
    public void SmallToolsRotateCountDownRescaleParticlesAndMeasureFps()
    {
        GameObject scene = Spawn();
        var fly = Part(scene, "Fly").GetComponent<AutoFlyScript>();
        int flown = 0;
        fly.CallBack = () => flown++;
        ParticleSystem sparks = Part(scene, "Burst/Sparks").GetComponent<ParticleSystem>();
        Fps fps = Part(scene, "Meter").GetComponent<Fps>();
        Step(1.5f);
        Assert.Equal(1f, sparks.startSize);                                      // 320 / 320
        Assert.Equal(2f, sparks.startSpeed);
        Assert.Equal(0.1f, sparks.gravityModifier, 4);
        // The rotation is checked only to have moved off 0°.
        Assert.InRange(Part(scene, "Gear").localEulerAngles.z, 1f, 359f);       // 2° a frame
        Assert.Equal(0, flown);
        // The total is now 2.1 s, past the 2 s countdown.
        Step(0.6f);
        Assert.True(flown > 0);                                                  // CDTime = 2 s
        // A 50 ms sleep makes one frame last about 50 ms of real time, which reads as roughly 20
        // fps.
        Thread.Sleep(50);
        PlayerLoop.Step(Frame);
        Assert.InRange(fps.fps, 1f, 25f);                                        // one frame of ~50 ms
        Done(scene);
    }

    [Fact]
    public void DynamicBatchToolHidesABatchedSpriteBehindOneBatchObject()
    {
        GameObject scene = Spawn();
        var tool = Part(scene, "Batcher").GetComponent<tk2dDynamicBatchTool>();
        var sprite = new GameObject("figure").AddComponent<tk2dSprite>();
        sprite.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("tk2d/BlendVertexColor"));
        int before = UnityEngine.Object.FindObjectsOfType(typeof(MeshFilter)).Length;
        tool._Batch(1001, sprite);
        // Batching the same sprite twice under the same id must still add exactly one mesh filter.
        tool._Batch(1001, sprite);
        Assert.False(sprite.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(before + 1, UnityEngine.Object.FindObjectsOfType(typeof(MeshFilter)).Length);
        GameObject batch = GameObject.Find("Batch Sprite");
        Assert.Same(sprite.GetComponent<MeshRenderer>().sharedMaterial, batch.GetComponent<MeshRenderer>().sharedMaterial);
        // The batch object is found by name across the whole scene and is destroyed separately.
        Done(batch);
        Done(sprite.gameObject);
        Done(scene);
    }
}
