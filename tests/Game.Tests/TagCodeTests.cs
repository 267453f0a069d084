/*
 * Tests the text form of the battle tag codes and the order in which the cue runner hands out
 * cues. RecordingView records every tag that reaches OnExecCue and starts a coroutine for three
 * test commands. Its Update calls UpdateCall, so each FrameDriver frame advances the runner. Split
 * passes one encoded tag through SetCue and one frame and returns the pieces the runner produced.
 * The code tests then Decode those pieces and compare fields, while the runner tests watch tags,
 * log, isCueEnd and isWaitUnlock as frames pass.
 */
using System.Collections;
using System.Collections.Generic;
using BattleSystem.Selnevex;
using CoreSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The cue runner and the tag codes' text form: what BattleExec encodes, the runner splits
    /// and BattleView decodes.
    /// </summary>
    public class TagCodeTests
    {
        // A view that records the tags handed to it and plays each as a cue coroutine.
        private class RecordingView : ViewCueBase
        {
            /// <summary>
            /// Tags are kept in the order the runner hands them over, and the runner tests count
            /// them to see how many cues have been released.
            /// </summary>
            public List<string[]> tags = new List<string[]>();
            public List<string> log = new List<string>();
            /// <summary>
            /// waitFlag and setFlag share this flag, so waitFlag can only finish if setFlag was
            /// started while it was still waiting.
            /// </summary>
            public bool flag;

            private void Update()
            {
                UpdateCall();
            }

            public override void OnExecCue(string[] tag)
            {
                tags.Add(tag);
                switch (tag[0])
                {
                    // The isCueEnd checks show that the runner stays busy while a coroutine
                    // started here is still running.
                    case "waitFlag": StartCoroutineSynchronized(WaitFlag()); break;
                    case "setFlag": StartCoroutineSynchronized(SetFlag()); break;
                    // tag[1] is the word after the command, so "wait A" logs "A end".
                    case "wait": StartCoroutineSynchronized(Wait(tag[1])); break;
                }
            }

            private IEnumerator WaitFlag()
            {
                // The parallel-start test shows this wait ending only after flag turns true.
                yield return new WaitForSecondsSkipFunc(-1, () => !flag);
                log.Add("waitFlag end");
            }

            private IEnumerator SetFlag()
            {
                // The shorter delay lets setFlag finish first even though it starts second, which
                // gives the log order "setFlag end", "waitFlag end".
                yield return new WaitForSeconds(0.1f);
                flag = true;
                log.Add("setFlag end");
            }

            private IEnumerator Wait(string name)
            {
                yield return new WaitForSeconds(0.5f);
                log.Add(name + " end");
            }

            public override void SetInitialize(object obj) { }
            public override void DrawUpdate() { }
            public override void ResetControlComponents() { }
            public override void SetControlComponents() { }
        }

        private static RecordingView Runner()
        {
            FrameDriver.Reset();
            // FrameDriver is reset before the view is added, so the frames each test counts begin
            // with this view.
            return new GameObject("view").AddComponent<RecordingView>();
        }

        private static string[] Split(string tag)
        {
            RecordingView v = Runner();
            v.SetCue(tag);
            // One frame is enough for the runner to hand the tag to OnExecCue, and tags[0] is its
            // split form.
            FrameDriver.RunFrame();
            return v.tags[0];
        }

        [Fact]
        public void ActionCodeComesBackFieldForFieldThroughTheRunnersSplit()
        {
            // The values are chosen to test the text form: commas, a semicolon, a percent sign,
            // spaces, an ideographic space and non-Latin text in name, negative ints, an empty
            // element inside panels, and an empty main list.
            ActionCode a = new ActionCode
            {
                index = "DEF[0.1]-Eff:SA001",
                side = 1,
                local = -1,
                color = -1,
                name = "Fire wall, 100% ;hit\u3000炎",
                particle = string.Empty,
                delay = 0.5f,
                active = true,
                panels = new List<string> { "Bonus+15%", "", "a,b" },
                main = new List<string>(),
                target = new List<int> { 0, 7 },
                attribute = new List<int> { -3 },
            };

            string[] tag = Split(a.Encode());
            Assert.Equal("action", tag[0]);
            ActionCode b = new ActionCode();
            b.Decode(tag);

            Assert.Equal((a.index, a.side, a.local, a.color, a.name), (b.index, b.side, b.local, b.color, b.name));
            // An empty particle comes back empty, while voice, which was never set, comes back
            // null, so the encoding keeps the two apart.
            Assert.Equal(string.Empty, b.particle);
            Assert.Null(b.voice);
            Assert.Equal(0.5f, b.delay);
            Assert.True(b.active);
            Assert.Equal(a.panels, b.panels);
            Assert.Empty(b.main);
            Assert.Equal(a.target, b.target);
            Assert.Equal(a.attribute, b.attribute);
        }

        [Fact]
        public void SharedResultCodeDecodesInPlaceWithItsNestedLists()
        {
            ResultCode r = new ResultCode { image = "resultch_1001", voice = "v 1", gold = 120, ether = -1 };
            ResultCode.ResultUnitDatas u = new ResultCode.ResultUnitDatas();
            u.Set(0, 1001, 3, 55, new List<int> { 10, 12 }, new List<float> { 0.4f, 1f, 0.25f }, true);
            r.units.Add(u);
            // The treasure name contains a comma and a space that must not split the field.
            r.treasure.Add(new ResultCode.ResultTreasureDatas("i01", "item 1", "薬草, 上", 2, 1));

            // shared starts with one blank unit and gold 9. Assert.Single and the gold check then
            // show that Decode replaces the lists and overwrites fields rather than adding to
            // them.
            ResultCode shared = new ResultCode();
            shared.units.Add(new ResultCode.ResultUnitDatas());
            shared.gold = 9;
            shared.Decode(Split(r.Encode()));

            Assert.Equal(120, shared.gold);
            Assert.Equal(-1, shared.ether);
            Assert.Single(shared.units);
            Assert.Equal(new List<int> { 10, 12 }, shared.units[0].proficiency);
            Assert.Equal(new List<float> { 0.4f, 1f, 0.25f }, shared.units[0].exp);
            Assert.True(shared.units[0].levelUp);
            Assert.Equal(("i01", "item 1", "薬草, 上", 2, 1), (shared.treasure[0].id, shared.treasure[0].image, shared.treasure[0].name, shared.treasure[0].number, shared.treasure[0].rare));

            // An empty result clears what the shared instance held.
            shared.Decode(Split(new ResultCode().Encode()));
            Assert.Empty(shared.units);
            Assert.Empty(shared.treasure);
            Assert.Equal(0, shared.gold);
        }

        [Fact]
        public void EachCodeStartsWithTheCommandBattleViewDispatchesOn()
        {
            // Adding a space lets StartsWith check that the command is a whole first word, even
            // when Encode returns only the command.
            Assert.StartsWith("register ", new RegisterCode().Encode() + " ");
            Assert.StartsWith("sprite ", new SpriteCode().Encode() + " ");
            Assert.StartsWith("status ", new StatusCode().Encode() + " ");
            Assert.StartsWith("action ", new ActionCode().Encode() + " ");
            Assert.StartsWith("assault ", new AssaultCutinCode { id = "AssaultCutin" }.Encode() + " ");
            // The comparison is case-sensitive, so SpecialGauge must keep this exact mixed case.
            Assert.StartsWith("SpecialGauge ", new SpecialCode().Encode() + " ");
            Assert.StartsWith("script ", new ScriptCode().Encode() + " ");
            Assert.StartsWith("result ", new ResultCode().Encode() + " ");

            // -1 and 0.125 are exact binary fractions, so equality after the text round trip is
            // exact.
            SpecialCode sp = new SpecialCode { side = 1, sp = new List<float> { -1f, 0.125f } };
            SpecialCode back = new SpecialCode();
            back.Decode(Split(sp.Encode()));
            Assert.Equal(1, back.side);
            Assert.Equal(sp.sp, back.sp);
        }

        [Fact]
        public void CuesStartAtOnceInTagOrderWithoutWaitingForEarlierOnes()
        {
            RecordingView v = Runner();
            // The first cue waits for a flag that only the second sets: a serial runner would
            // never reach the second.
            v.SetCue(new List<string> { "waitFlag", "setFlag" });
            FrameDriver.RunFrame();
            Assert.Equal(new[] { "waitFlag", "setFlag" }, v.tags.ConvertAll(a => a[0]));
            // Both tags were handed over in one frame, but waitFlag is still pending, so the cues
            // have not ended.
            Assert.False(v.isCueEnd);

            FrameDriver.RunFrames(10);
            Assert.Equal(new List<string> { "setFlag end", "waitFlag end" }, v.log);
            Assert.True(v.isCueEnd);
        }

        [Fact]
        public void MakeStartAndWaitUnlockHoldTheLaterCues()
        {
            RecordingView v = Runner();
            // Trace: frame 1 hands over only "wait A" because makeStart blocks. Once A ends, "wait
            // B" follows. "waitunlock pause" then stops before "wait C" and sets isWaitUnlock.
            v.SetCue(new List<string> { "wait A", "makeStart", "wait B", "waitunlock pause", "wait C" });
            FrameDriver.RunFrame();
            // makeStart holds B until A has finished.
            Assert.Single(v.tags);
            FrameDriver.RunFrames(40);
            Assert.Equal(new List<string> { "A end", "B end" }, v.log);
            // waitunlock holds C until a click.
            Assert.True(v.isWaitUnlock);
            Assert.Equal(2, v.tags.Count);
            // Setting anyKeyDown acts as the click that releases waitunlock, so the next frame
            // hands over C.
            Input.anyKeyDown = true;
            FrameDriver.RunFrame();
            Assert.Equal(3, v.tags.Count);

            // Nothing is handed over while the view is not standing by.
            v.isStandBy = false;
            v.SetCue("wait D");
            FrameDriver.RunFrames(2);
            Assert.Equal(3, v.tags.Count);
        }
    }
}
