using BattleSystem.Selnevex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-ins keep one scene (objects, coroutines, tweens, time) for the whole process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public class SelnevexToolsTests
    {
        [Fact]
        public void TransformExtensionFlipsChosenAxesAndSetsPositionAndScale()
        {
            FrameDriver.Reset();
            var parent = new GameObject("parent");
            parent.transform.position = new Vector3(10f, 0f, 0f);
            Transform t = new GameObject("child").transform;
            t.parent = parent.transform;

            t.SetPositioning(1f, 2f, 3f);
            t.PositionFlip(x: true, z: true);
            Assert.Equal((-1f, 2f, -3f), (t.position.x, t.position.y, t.position.z));

            t.SetLocalPositioning(1f, 2f, 3f);
            Assert.Equal(11f, t.position.x);

            t.SetScaling(2f, 3f, 4f);
            t.ScaleFlip(y: true);
            Assert.Equal((2f, -3f, 4f), (t.localScale.x, t.localScale.y, t.localScale.z));
        }

        [Fact]
        public void UVScrollMovesTowardNegativeXUntilStopped()
        {
            FrameDriver.Reset();
            var go = new GameObject("backLine");
            RawImage image = go.AddComponent<RawImage>();
            UVScroll scroll = go.AddComponent<UVScroll>();

            scroll.Play(0);
            // Updates run at times 0 to 0.1; at 0.1 the offset is Repeat(0.1 * -3, 1) = 0.7.
            FrameDriver.RunFrames(4);
            Assert.Equal(0.7f, image.uvRect.x, 3);

            scroll.Stop();
            FrameDriver.RunFrames(3);
            Assert.Equal(0.7f, image.uvRect.x, 3);
        }

        // The selector scene's test panels: hide moves them 400 up and turns the load screen off.
        [Fact]
        public void TestPanelControlMovesPanelsAndHidesLoadScreen()
        {
            SelectorScene sel = SelectorScene.Build();
            sel.testPanel.PanelHideAll();
            Assert.Equal(400f, sel.unitPanel.anchoredPosition.y);
            Assert.False(sel.loadScreen.activeSelf);

            sel.testPanel.PanelShowAll();
            Assert.Equal(0f, sel.unitPanel.anchoredPosition.y);
            Assert.True(sel.loadScreen.activeSelf);
        }
    }
}
