// One test for each thing the game and the TextMesh Pro example do, through the example's scenes,
// with the rules they rest on grouped beside them. The engine's state is static: the tests run one
// at a time.
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// Each test gets its own instance, so the writer starts empty. The stubs print sounds and
    /// Debug.Log lines to the console, and the constructor routes that output here. Console output
    /// is shared by the whole process, which is one more reason the tests run one at a time.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    public JobTests()
    {
        Console.SetOut(log);
    }

    /// <summary>
    /// The prefix "[sound] " is 8 characters long, so Substring(8) leaves the clip's name. Trim
    /// removes a trailing '\r' left by the newline.
    /// </summary>
    string[] Sounds() => log.ToString().Split('\n').Where(line => line.StartsWith("[sound] ")).Select(line => line.Substring(8).Trim()).ToArray();

    /// <summary>
    /// Lines are compared whole after trimming. So "JUMP" matches neither "JUMP READY" nor "JUMP
    /// END", and each of the three can be checked apart.
    /// </summary>
    bool Logged(string line) => log.ToString().Split('\n').Any(logged => logged.Trim() == line);

    static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
    {
        // Comparing squared lengths avoids a square root. The default 0.01 allows a squared
        // distance below 0.0001.
        Assert.True((expected - actual).sqrMagnitude < tolerance * tolerance, $"expected {expected}, got {actual}");
    }

    // The first frame, then every system at power 1 or below, as a power loss leaves it: manual.
    static CockpitScene LoadManual()
    {
        CockpitScene scene = CockpitScene.Load();
        Scene.Wait(0.1f);
        foreach (MapParameterController controller in scene.controllers)
        {
            controller.LoosePower(1f);
        }
        return scene;
    }

    // Reads the target off the result quad, as a player does, and sets it by hand.
    static void SolveByHand(CockpitScene scene, MapParameterController controller)
    {
        // Each branch reads the target from the result material and feeds the matching control. A
        // colour slider runs at twice the channel, so channel 0.3 needs slider 0.6. The range
        // slider is in steps of a quarter, so zoom 0.75 needs step 3. The sprite slider takes the
        // index of the sprite whose texture is the target.
        Material target = scene.map.resultQuad.material;
        string parameter = controller.shaderParameterName;
        if (controller == scene.color)
        {
            Assert.True(scene.DragSlider("red", target.GetColor(parameter).r * 2f));
            Assert.True(scene.DragSlider("green", target.GetColor(parameter).g * 2f));
            Assert.True(scene.DragSlider("blue", target.GetColor(parameter).b * 2f));
        }
        else if (controller == scene.lights)
        {
            // Each click flips one channel, so only channels that differ are clicked. The || stops
            // before Click when a channel already matches. The copy taken here stays valid because
            // a click changes only its own channel.
            Color player = scene.map.playerQuad.material.GetColor(parameter);
            Assert.True(player.r == target.GetColor(parameter).r || scene.Click("r"));
            Assert.True(player.g == target.GetColor(parameter).g || scene.Click("g"));
            Assert.True(player.b == target.GetColor(parameter).b || scene.Click("b"));
        }
        else if (controller == scene.range)
        {
            Assert.True(scene.DragSlider("range", target.GetFloat(parameter) * 4f));
        }
        else
        {
            Assert.True(scene.DragSlider("sprite", Array.FindIndex(scene.sprite.sprites, sprite => sprite.texture == target.GetTexture(parameter))));
        }
    }

    [Fact]
    public void Game_start_plays_the_story_shows_the_label_and_draws_every_target()
    {
        // By 1 s only the opening clip has played and the counter reads 9. Every controller's
        // parameter already exists on the result material, so every target has been drawn. At 3.5
        // s the second story clip has followed.
        CockpitScene scene = CockpitScene.Load();
        Scene.Wait(1f);
        Assert.Equal(new[] { "acquiring" }, Sounds());
        Assert.Equal("Remaining jumps: 9", scene.ui.remainingJumpsLabel.text);
        Assert.Equal(new Vector3(0f, 0f, 20f), scene.ui.credits.localPosition);
        Assert.All(scene.controllers, controller => Assert.True(scene.map.resultQuad.material.HasProperty(controller.shaderParameterName)));
        Scene.Wait(2.5f);
        Assert.Equal(new[] { "acquiring", "paul 1" }, Sounds());
    }

    [Fact]
    public void Colour_sliders_set_the_player_colour_within_the_tolerance()
    {
        CockpitScene scene = LoadManual();
        Color target = scene.map.resultQuad.material.GetColor("_Color");
        // The slider goes to the end farthest from the target, 2 when the red target is below 0.5
        // and 0 otherwise. That leaves the channel at least 0.5 off, so the validity lamp must be
        // red.
        Assert.True(scene.DragSlider("red", target.r < 0.5f ? 2f : 0f));
        Assert.Equal("red", scene.color.validityLight.material.name);
        SolveByHand(scene, scene.color);
        Assert.Equal("green", scene.color.validityLight.material.name);
        Assert.Equal(target, scene.map.playerQuad.material.GetColor("_Color"));
        Assert.Equal(target, scene.color.previewImage.color);
        // The sign points into the 0..1 range, so the offset is never clamped away at a target of
        // exactly 1.
        float sign = target.r < 1f ? 1f : -1f;
        // A slider offset of 0.08 moves the channel by 0.04 and the lamp stays green. An offset of
        // 0.12 moves it by 0.06 and the lamp turns red. The tolerance therefore lies between 0.04
        // and 0.06.
        Assert.True(scene.DragSlider("red", target.r * 2f + sign * 0.08f));
        Assert.Equal("green", scene.color.validityLight.material.name);
        Assert.True(scene.DragSlider("red", target.r * 2f + sign * 0.12f));
        Assert.Equal("red", scene.color.validityLight.material.name);
        Assert.Equal(target.r + sign * 0.06f, scene.map.playerQuad.material.GetColor("_Color").r, 4);
    }

    [Fact]
    public void Colour_buttons_flip_their_channel_and_lamp()
    {
        CockpitScene scene = LoadManual();
        // After LoadManual the green channel is 0, so one click raises it to 1 and lights its
        // lamp. A second click returns it to 0, and the preview then shows black, the player's
        // starting lights colour.
        Assert.True(scene.Click("g"));
        Assert.Equal("green", scene.lights.gMeshRenderer.material.name);
        Assert.Equal(1f, scene.map.playerQuad.material.GetColor("_Lights").g);
        Assert.True(scene.Click("g"));
        Assert.Equal("off", scene.lights.gMeshRenderer.material.name);
        Assert.Equal(Color.black, scene.lights.previewImage.color);
        Assert.Equal("red", scene.lights.validityLight.material.name);
        SolveByHand(scene, scene.lights);
        Assert.Equal("green", scene.lights.validityLight.material.name);
        Assert.Equal(scene.map.resultQuad.material.GetColor("_Lights"), scene.map.playerQuad.material.GetColor("_Lights"));
        Assert.Equal(scene.map.resultQuad.material.GetColor("_Lights"), scene.lights.previewImage.color);
    }

    [Fact]
    public void Range_steps_map_onto_the_range_and_match_exactly()
    {
        CockpitScene scene = LoadManual();
        float target = scene.map.resultQuad.material.GetFloat("_Zoom");
        // With target t, the step (int)(t*4) is k from 0 to 4, and k % 4 + 1 maps it to a
        // different step. Traced: 0→1, 1→2, 2→3, 3→4, 4→1. So target 0.5 gives step 3 and zoom
        // 0.75, which is never the target.
        int wrongStep = (int)(target * 4f) % 4 + 1;
        Assert.True(scene.DragSlider("range", wrongStep));
        Assert.Equal(wrongStep / 4f, scene.map.playerQuad.material.GetFloat("_Zoom"));
        Assert.Equal("red", scene.range.validityLight.material.name);
        SolveByHand(scene, scene.range);
        Assert.Equal(target, scene.map.playerQuad.material.GetFloat("_Zoom"));
        Assert.Equal("green", scene.range.validityLight.material.name);
    }

    [Fact]
    public void Sprite_slider_picks_the_sprite_texture()
    {
        CockpitScene scene = LoadManual();
        Texture target = scene.map.resultQuad.material.GetTexture("_Pattern");
        // Index i becomes i % 3 + 1, giving 0→1, 1→2, 2→3 and 3→1. For indices 0 to 3 this lands
        // on a different sprite, always from 1 to 3.
        int wrongIndex = Array.FindIndex(scene.sprite.sprites, sprite => sprite.texture == target) % 3 + 1;
        Assert.True(scene.DragSlider("sprite", wrongIndex));
        Assert.Same(scene.sprite.sprites[wrongIndex].texture, scene.map.playerQuad.material.GetTexture("_Pattern"));
        Assert.Equal("red", scene.sprite.validityLight.material.name);
        SolveByHand(scene, scene.sprite);
        Assert.Same(target, scene.map.playerQuad.material.GetTexture("_Pattern"));
        Assert.Equal("green", scene.sprite.validityLight.material.name);

        // Init puts the slider back at 0, and the next target is drawn anew, not the last one kept.
        var targets = new System.Collections.Generic.HashSet<Texture>();
        // Each round solves the current target, resets the control and draws a new target. If
        // every draw returned the same texture, the set would hold just one.
        for (int round = 0; round < 20; round++)
        {
            SolveByHand(scene, scene.sprite);
            scene.sprite.Init();
            scene.sprite.AssignRandomValue(scene.map.resultQuad);
            targets.Add(scene.map.resultQuad.material.GetTexture("_Pattern"));
        }
        Assert.True(targets.Count > 1);
    }

    [Fact]
    public void Autopilot_solves_with_locked_controls_and_never_during_a_jump()
    {
        CockpitScene scene = CockpitScene.Load();
        // At 3.9 s the lights and pattern parameters are not yet on the player material, and every
        // control refuses input. By 4.7 s both parameters are there, and the autopilot gets up to
        // 120 s to match all four.
        Scene.Wait(3.9f);
        Assert.False(scene.map.playerQuad.material.HasProperty("_Lights") || scene.map.playerQuad.material.HasProperty("_Pattern"));
        Assert.False(scene.DragSlider("red", 1f) || scene.DragSlider("range", 1f) || scene.DragSlider("sprite", 1f) || scene.Click("r"));
        Scene.Wait(0.8f);
        Assert.True(scene.map.playerQuad.material.HasProperty("_Lights") && scene.map.playerQuad.material.HasProperty("_Pattern"));
        for (int second = 0; second < 120 && !scene.map.AreAllParametersCorrect(); second++)
        {
            Scene.Wait(1f);
        }
        Assert.True(scene.map.AreAllParametersCorrect());

        Assert.True(scene.Click("jump"));
        // The new range target is drawn 0.5 s into the jump. At 2 s the jump is still on and the
        // player's zoom has not moved toward the new target.
        Scene.Wait(0.5f);
        scene.range.AssignRandomValue(scene.map.resultQuad);
        float player = scene.map.playerQuad.material.GetFloat("_Zoom");
        Scene.Wait(1.5f);
        Assert.True(scene.stars.IsJumping());
        Assert.Equal(player, scene.map.playerQuad.material.GetFloat("_Zoom"));
    }

    [Fact]
    public void Power_loss_turns_a_system_to_manual_then_to_low_power()
    {
        CockpitScene scene = CockpitScene.Load();
        Scene.Wait(3.1f);
        // At 3.1 s exactly one system has lost power, its bar reading 0.995, and every system is
        // still on autopilot.
        Assert.Single(scene.controllers, controller => controller.powerModule.barForegroundMesh.transform.parent.localScale.y < 1f);
        Assert.Equal(0.995f, scene.controllers.Min(controller => controller.powerModule.barForegroundMesh.transform.parent.localScale.y), 4);
        Assert.All(scene.controllers, controller => Assert.True(controller.powerModule.IsAuto()));

        // 0.01 a system every 3 s: after 801 losses one system has lost 201 times, all its power.
        Scene.Wait(2410f);
        // The system without validity feedback is the one in low power. It shows an empty red bar,
        // an unlit validity lamp and a red "MAN" label. Every system off autopilot shows an orange
        // or red bar.
        MapParameterController low = scene.controllers.First(controller => !controller.powerModule.HasValidityFeedback());
        Assert.Equal(0f, low.powerModule.barForegroundMesh.transform.parent.localScale.y);
        Assert.Equal("red", low.powerModule.barForegroundMesh.material.name);
        Assert.Equal("off", low.validityLight.material.name);
        Assert.Equal("MAN", low.manualButtonLabel.text);
        Assert.Equal(Color.red, low.manualButtonLabel.color);
        Assert.All(scene.controllers.Where(controller => !controller.powerModule.IsAuto()), controller =>
            Assert.Contains(controller.powerModule.barForegroundMesh.material.name, new[] { "orange", "red" }));
    }

    [Fact]
    public void Jump_ready_lights_blink_with_their_clip_and_lock_the_controls()
    {
        CockpitScene scene = LoadManual();
        foreach (MapParameterController controller in scene.controllers)
        {
            SolveByHand(scene, controller);
        }
        // Once the last parameter is solved, all jump lights turn green, their light objects are
        // active and "JUMP READY" is logged. The controls then lock. The lamps are off at 0.85 s
        // and green again by 1.65 s. By then the ready clip has played a second time, so the blink
        // follows the clip.
        Assert.All(scene.ui.jumpLights, jumpLight => Assert.Equal("green", jumpLight.material.name));
        Assert.All(scene.ui.jumpLightsLights, light => Assert.True(light.activeSelf));
        Assert.True(Logged("JUMP READY"));
        Assert.Equal(new[] { "acquiring", "jump button enabled", "acquired" }, Sounds());
        Assert.False(scene.DragSlider("red", 1f) || scene.DragSlider("range", 1f) || scene.DragSlider("sprite", 1f) || scene.Click("r"));
        Scene.Wait(0.85f);
        Assert.All(scene.ui.jumpLights, jumpLight => Assert.Equal("off", jumpLight.material.name));
        Scene.Wait(0.8f);
        Assert.All(scene.ui.jumpLights, jumpLight => Assert.Equal("green", jumpLight.material.name));
        Assert.Equal(2, Sounds().Count(sound => sound == "jump button enabled"));
    }

    [Fact]
    public void Jump_needs_every_parameter_then_trails_the_stars_and_draws_new_targets()
    {
        CockpitScene scene = LoadManual();
        foreach (MapParameterController controller in scene.controllers.Where(controller => controller != scene.range))
        {
            SolveByHand(scene, controller);
        }
        // The click goes through, but with the range unsolved no jump starts. Nothing is logged,
        // the counter stays at 9 and the jump lights stay dark.
        Assert.True(scene.Click("jump"));
        Assert.False(Logged("JUMP"));
        Assert.Equal("Remaining jumps: 9", scene.ui.remainingJumpsLabel.text);
        Assert.All(scene.ui.jumpLightsLights, light => Assert.False(light.activeSelf));

        SolveByHand(scene, scene.range);
        float oldTarget = scene.map.resultQuad.material.GetFloat("_Zoom");
        Assert.True(scene.Click("jump"));
        Assert.Equal("Remaining jumps: 8", scene.ui.remainingJumpsLabel.text);
        Assert.True(Logged("JUMP"));
        Assert.Equal("jump", Sounds().Last());
        Scene.Wait(1.5f);
        // The bound is a squared distance, 125² + 30² = 16525, a radius of about 128.5. At 1.5 s
        // into the jump some star lies beyond it. The cockpit has left its rest at (0, -1, 2), the
        // camera has left the origin and the range slider is locked.
        Assert.Contains(scene.stars.GetComponentsInChildren<Star>(), star => star.transform.localPosition.sqrMagnitude > 125f * 125f + 30f * 30f);
        Assert.NotEqual(new Vector3(0f, -1f, 2f), scene.cockpit.localPosition);
        Assert.NotEqual(Vector3.zero, scene.camera.transform.localPosition);
        Assert.False(scene.DragSlider("range", 0f));

        // At 3.5 s the jump has ended. Every star is back within the bound and the cockpit is at
        // rest. A new range target has been drawn and one system is in low power. The controls
        // accept input again and the failure clip has played. The story clip follows within 3 s.
        Scene.Wait(2f);
        Assert.True(Logged("JUMP END"));
        Assert.All(scene.stars.GetComponentsInChildren<Star>(), star => Assert.True(star.transform.localPosition.sqrMagnitude <= 125f * 125f + 30f * 30f));
        Assert.Equal(new Vector3(0f, -1f, 2f), scene.cockpit.localPosition);
        Assert.NotEqual(oldTarget, scene.map.resultQuad.material.GetFloat("_Zoom"));
        Assert.Single(scene.controllers, controller => !controller.powerModule.HasValidityFeedback());
        Assert.True(scene.DragSlider("range", 0f));
        Assert.Equal("failure", Sounds().Last());
        Scene.Wait(3f);
        Assert.Equal("paul 2", Sounds().Last());
    }

    [Fact]
    public void Nine_jumps_reach_the_destination_with_the_story_clips_and_lost_systems()
    {
        CockpitScene scene = LoadManual();
        // There are nine clip readings, one per jump. lostSystems holds ten counts: the nine taken
        // before each jump plus the one after the last.
        var clipsAfterJumps = new string[9];
        var lostSystems = new int[10];
        for (int jump = 0; jump < 9; jump++)
        {
            lostSystems[jump] = scene.story.GetLostSystemsAmount();
            foreach (MapParameterController controller in scene.controllers)
            {
                SolveByHand(scene, controller);
            }
            Assert.True(scene.Click("jump"));
            // The log is cleared after the click, so each reading holds only the clips of the 6.5
            // s that follow. The click's own "jump" sound is left out.
            log.GetStringBuilder().Clear();
            Scene.Wait(6.5f);
            Assert.True(Logged("JUMP END"));
            clipsAfterJumps[jump] = string.Join(", ", Sounds());
        }
        lostSystems[9] = scene.story.GetLostSystemsAmount();
        Assert.Equal(new[] { "failure, paul 2", "failure, paul 3", "failure, paul 4", "paul 5", "", "", "paul 6", "paul 7", "paul 8" }, clipsAfterJumps);
        Assert.Equal(new[] { 1, 1, 1, 1, 2, 2, 2, 2, 3, 3 }, lostSystems);

        Assert.Equal("DESTINATION REACHED", scene.ui.remainingJumpsLabel.text);
        Near(Vector3.one, scene.finalPlanet.transform.localScale);
        Assert.True(scene.finalPlanet.clouds.localRotation.eulerAngles.y > 0f);
        // The nine readings show jumps with no clip, jumps without the failure clip, and lost
        // systems growing from 1 to 3. Right after the last jump the credits sit between 300 and
        // 400 in y. Twelve seconds later they are near 1200, and with no jumps left a click logs
        // no "JUMP".
        Assert.InRange(scene.ui.credits.localPosition.y, 300f, 400f);
        Scene.Wait(12f);
        Assert.InRange(scene.ui.credits.localPosition.y, 1200f, 1202f);
        Assert.Equal(0, scene.story.RemainingJumpsAmount);
        Assert.True(scene.Click("jump"));
        Assert.False(Logged("JUMP"));
    }

    [Fact]
    public void Camera_turns_toward_the_mouse_within_its_limits()
    {
        CockpitScene scene = CockpitScene.Load();
        // The x of 3000 is far to the side, so the yaw has started to move by 0.05 s and reaches
        // its limit of 5 degrees by 2 s, with a pitch of 4. Euler angles come back in the 0..360
        // range, so the 359 after the mouse returns to 960 540 is a pitch of -1 degree.
        scene.Run("mouse 3000 0");
        Scene.Wait(0.05f);
        Assert.InRange(scene.camera.transform.rotation.eulerAngles.y, 0.5f, 4.5f);
        Scene.Wait(2f);
        Near(new Vector3(4f, 5f, 0f), scene.camera.transform.rotation.eulerAngles);
        scene.Run("mouse 960 540");
        Scene.Wait(2f);
        Near(new Vector3(359f, 1.25f, 0f), scene.camera.transform.rotation.eulerAngles);
    }

    [Fact]
    public void Snapped_object_follows_the_cockpit()
    {
        CockpitScene scene = CockpitScene.Load();
        Scene.Wait(0.1f);
        // At first the snapped object sits at the cockpit's rest point. When the mouse moves, the
        // cockpit shifts right by more than 0.1, and the object still matches its position within
        // 0.0001.
        Near(new Vector3(0f, -1f, 2f), scene.snapped.transform.position);
        scene.Run("mouse 1280 720");
        Scene.Wait(1f);
        Assert.True(scene.cockpit.position.x > 0.1f);
        Near(scene.cockpit.position, scene.snapped.transform.position, 0.0001f);
    }

    [Fact]
    public void Camera_depth_texture_becomes_depth_where_it_was_none()
    {
        CockpitScene scene = CockpitScene.Load();
        Scene.Wait(0.1f);
        // A camera left at None is switched to Depth. In the second load, DepthNormals is set
        // before the first frame and is kept.
        Assert.Equal(DepthTextureMode.Depth, scene.camera.depthTextureMode);
        scene = CockpitScene.Load();
        scene.camera.depthTextureMode = DepthTextureMode.DepthNormals;
        Scene.Wait(0.1f);
        Assert.Equal(DepthTextureMode.DepthNormals, scene.camera.depthTextureMode);
    }

    [Fact]
    public void Benchmark03_spawns_TextMeshPro_or_TextMesh_by_spawn_type()
    {
        // Spawn type 0 with count 3 gives three TextMeshPro objects, all yellow "@" at size 96,
        // centred at the origin. The tuple checks every field in one assert.
        Benchmark03Scene.Load(0, 3);
        TextMeshPro[] texts = UnityEngine.Object.FindObjectsOfType<TextMeshPro>();
        Assert.Equal(3, texts.Length);
        Assert.All(texts, text => Assert.Equal(("@", 96f, new Color(1f, 1f, 0f), TextAlignmentOptions.Center, Vector3.zero),
            (text.text, text.fontSize, text.color, text.alignment, text.transform.position)));

        Benchmark03Scene scene = Benchmark03Scene.Load(1, 2);
        // The second load finds no TextMeshPro, so the first load's objects are gone from the live
        // list. Its two TextMesh objects take the benchmark's font, and their MeshRenderer uses
        // the font's material.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<TextMeshPro>());
        TextMesh[] meshes = UnityEngine.Object.FindObjectsOfType<TextMesh>();
        Assert.Equal(2, meshes.Length);
        Assert.All(meshes, text => Assert.Equal(("@", 96, new Color(1f, 1f, 0f), TextAnchor.MiddleCenter, scene.benchmark.TheFont, scene.benchmark.TheFont.material),
            (text.text, text.fontSize, text.color, text.anchor, text.font, text.GetComponent<Renderer>().sharedMaterial)));
    }
}
