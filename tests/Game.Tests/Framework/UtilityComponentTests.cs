using System.Collections.Generic;
using System.Linq;
using LanleVan.Framework;
using LanleVan.Framework.InputManagement;
using LanleVan.Framework.UnityGUI;
using LanleVan.Framework.Utility;
using UnityEngine;
using Xunit;

namespace Game.Tests.Framework
{
    public class UtilityComponentTests
    {
        public UtilityComponentTests()
        {
            Player.Reset();
        }

        [Fact]
        public void TheToggleListSelectsAndReturnsItsKeys()
        {
            GameObject panel = new GameObject("panel");
            SGToggleGroup group = new GameObject("group").AddComponent<SGToggleGroup>();
            GameObject prototype = new GameObject("row");
            prototype.transform.SetParent(panel.transform);
            prototype.AddComponent<SGToggle>();
            prototype.SetActive(false);
            List<object> selections = new List<object>();

            ToggleList<string> list = new ToggleList<string>(prototype, 2, group, new[] { "fuel", "food", "crew" },
                selections.Add, (key, row) => row.name = (string)key, "food");
            Assert.Equal("food", list.SelectedKey);

            Player.Frames(1);
            Player.Execute("click crew");
            Assert.Equal("crew", list.SelectedKey);
            Assert.False(list.GetToggle("food").isOn);

            list.SelectedKey = "fuel";
            Assert.Equal(new object[] { "crew", "fuel" }, selections);

            list.SelectedKey = "crew";
            list.Remove("fuel");
            Assert.Equal("crew", list.SelectedKey);
            list.Clear();
            Assert.Null(list.SelectedKey);
        }

        [Fact]
        public void ABillboardFacesTheCameraAfterAFrame()
        {
            GameObject camera = new GameObject("camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.transform.rotation = Quaternion.Euler(20f, 90f, 0f);
            Billboard sign = new GameObject("sign").AddComponent<Billboard>();

            Player.Frames(1);

            Assert.True(Vector3.Angle(camera.transform.forward, sign.transform.forward) < 0.1f);
            Assert.True(Vector3.Angle(camera.transform.up, sign.transform.up) < 0.1f);
        }

        [Fact]
        public void TheFlipbookAdvancesFramesWithTime()
        {
            GameObject book = new GameObject("book");
            book.SetActive(false);
            Flipbook flipbook = book.AddComponent<Flipbook>();
            flipbook.frames = Enumerable.Range(0, 3).Select(i => new GameObject("frame" + i, typeof(MeshRenderer))).ToArray();
            flipbook.frameRate = 10f;
            flipbook.playOnStart = true;
            book.SetActive(true);

            Player.Frames(1);
            Assert.Equal(new[] { true, false, false }, flipbook.frames.Select(f => f.GetComponent<Renderer>().enabled));
            Player.Wait(0.25f);
            Assert.Equal(new[] { false, false, true }, flipbook.frames.Select(f => f.GetComponent<Renderer>().enabled));
            Player.Wait(0.1f);
            Assert.True(flipbook.frames[0].GetComponent<Renderer>().enabled);
        }

        [Fact]
        public void TheFPSCounterReportsFramesOverGameTime()
        {
            FPSCounter.Activate(true);
            Player.Wait(0.5f);

            Assert.Equal(30f, FPSCounter.GetFPS, 1);
            Assert.True(FPSCounter.IsVisible);
            FPSCounter.Deactivate(true);
        }

        [Fact]
        public void TheConeBuilderMakesTheMeshItsParametersAskFor()
        {
            GameObject cone = CreatePrimative.CreateCone(8, 0f, 1f, 2f, 0f, true, false, true);
            Mesh mesh = cone.GetComponent<MeshFilter>().sharedMesh;

            Assert.Equal(16, mesh.vertices.Length);
            Assert.Equal(2f, mesh.bounds.size.z, 3);
            Assert.Equal(2f, mesh.bounds.size.x, 3);
            Assert.Same(mesh, cone.GetComponent<MeshCollider>().sharedMesh);
            Assert.Equal(48, CreatePrimative.CreateCone().GetComponent<MeshFilter>().sharedMesh.vertices.Length);
        }

        [Fact]
        public void TheClipboardRoundTripsText()
        {
            ClipboardUtility.SetClipboardData("OT-42");
            Assert.Equal("OT-42", ClipboardUtility.GetClipboardData());
        }

        [Fact]
        public void ChildSwitcherWrapsAroundItsChildren()
        {
            GameObject parent = new GameObject("panels");
            foreach (string name in new[] { "b", "a", "c" }) new GameObject(name).transform.SetParent(parent.transform);
            ChildSwitcher switcher = parent.AddComponent<ChildSwitcher>();
            Player.Frames(1);

            switcher.SetPreviousChildActive();

            Assert.Equal("c", switcher.ActiveChild.name);
            Assert.False(parent.transform.Find("a").gameObject.activeSelf);
        }
    }
}
