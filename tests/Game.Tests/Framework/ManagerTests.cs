using System.Collections.Generic;
using LanleVan.Framework.Managers;
using UnityEngine;
using Xunit;

namespace Game.Tests.Framework
{
    public class FirstTestManager : BaseSingletonManager<FirstTestManager>
    {
        public static List<string> Calls = new List<string>();

        public override void Initialize()
        {
            base.Initialize();
            Calls.Add("first:" + (Instance == this));
            IsReady = true;
        }

        public override void Shutdown()
        {
            Calls.Add("first shutdown");
            base.Shutdown();
        }

        public override void OnLevelLoadComplete()
        {
            Calls.Add("first heard a load");
        }
    }

    public class SecondTestManager : BaseSingletonManager<SecondTestManager>
    {
        public override void Initialize()
        {
            FirstTestManager.Calls.Add("second sees first ready:" + FirstTestManager.InstanceReady);
        }

        public void Start()
        {
            IsReady = true;
        }
    }

    public class FailingTestManager : BaseSingletonManager<FailingTestManager>
    {
        public override void Initialize()
        {
            throw new System.InvalidOperationException("no data");
        }
    }

    public class ManagerTests
    {
        public ManagerTests()
        {
            Player.Reset();
            FirstTestManager.Calls.Clear();
        }

        [Fact]
        public void ManagersInitializeInOrderAndShutDownTogether()
        {
            GameObject go = new GameObject("_managers");
            GlobalManager.Register<FirstTestManager>(go);
            GlobalManager.Register<SecondTestManager>(go);

            Assert.Equal(new[] { "first:True", "second sees first ready:True" }, FirstTestManager.Calls);
            Assert.Equal(ManagerStatus.NotReady, GlobalManager.CheckStatus());
            Player.Frames(1);
            Assert.Equal(ManagerStatus.Ready, GlobalManager.CheckStatus());

            GlobalManager.ShutdownAll();
            Player.Frames(1);

            Assert.Contains("first shutdown", FirstTestManager.Calls);
            Assert.False(FirstTestManager.InstanceExists);
            Assert.True(go == null);
        }

        [Fact]
        public void AManagerThatThrowsMakesTheStatusAFailure()
        {
            GlobalManager.Register<FailingTestManager>(new GameObject("_managers"));

            Assert.Equal(ManagerStatus.Failure, GlobalManager.CheckStatus());
            GlobalManager.ShutdownAll();
        }

        [Fact]
        public void AManagerRegisteredWhileASceneLoadsHearsOnlyTheLoadsAfter()
        {
            Player.RegisterScene(7, "managers", () =>
            {
                if (!FirstTestManager.InstanceExists) GlobalManager.Register<FirstTestManager>(new GameObject("_managers"));
            });
            Player.Load(7);
            Player.Load(7);

            Assert.Equal(new[] { "first:True", "first heard a load" }, FirstTestManager.Calls);
            GlobalManager.ShutdownAll();
        }
    }
}
