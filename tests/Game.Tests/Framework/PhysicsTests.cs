using System;
using LanleVan.Framework.Extensions;
using LanleVan.Framework.Physics;
using UnityEngine;
using Xunit;

namespace Game.Tests.Framework
{
    public class Crusher : MonoBehaviour { }

    public class PhysicsTests
    {
        public PhysicsTests()
        {
            Player.Reset();
        }

        static Collision Touch(GameObject other, Vector3 point, Vector3 normal)
        {
            Collider collider = other.GetComponent<Collider>() ?? other.AddComponent<BoxCollider>();
            return new Collision(collider, new[] { new ContactPoint(point, normal, null, collider) });
        }

        [Fact]
        public void ACrushFiresAfterOpposingContactsLastTheirDuration()
        {
            GameObject crate = new GameObject("crate");
            crate.AddComponent<BoxCollider>();
            int crushes = 0;
            crate.AddComponent<CrushDetector>().Init(new CrushDetectionVariables { durationThreshold = 0.1f }, () => crushes++, null, new[] { typeof(Crusher) });
            GameObject floor = new GameObject("floor"), press = new GameObject("press");
            press.AddComponent<Crusher>();

            for (int frame = 0; frame < 3; frame++)
            {
                Time.timeScale = frame < 2 ? 1f : 0f; // the paused frame runs no physics step
                crate.SendMessage("OnCollisionStay", Touch(floor, Vector3.down * 0.5f, Vector3.up));
                crate.SendMessage("OnCollisionStay", Touch(press, Vector3.up * 0.5f, Vector3.down));
                Player.Frames(1);
            }
            Assert.Equal(0, crushes);
            Time.timeScale = 1f;
            for (int frame = 0; frame < 3; frame++)
            {
                crate.SendMessage("OnCollisionStay", Touch(floor, Vector3.down * 0.5f, Vector3.up));
                crate.SendMessage("OnCollisionStay", Touch(press, Vector3.up * 0.5f, Vector3.down));
                Player.Frames(1);
            }
            Assert.True(crushes > 0);
        }

        [Fact]
        public void APenetrationFiresOnlyPastTheAllowedDepthOnALegalLayer()
        {
            GameObject wall = new GameObject("wall");
            wall.AddComponent<BoxCollider>();
            int hits = 0;
            PenetrationDetector detector = wall.AddComponent<PenetrationDetector>();
            detector.Init(new PenetrationDetectionVariables { maxPenetrationAllowed = 0.5f, testLength = 10f }, () => hits++, new[] { 0 }, new[] { typeof(Crusher) });
            GameObject spike = new GameObject("spike");
            spike.AddComponent<Crusher>();
            GameObject ghost = new GameObject("ghost");
            ghost.AddComponent<Crusher>();
            ghost.layer = 4;

            wall.SendMessage("OnCollisionStay", Touch(spike, new Vector3(0f, -0.4f, 0f), Vector3.up));
            Player.Frames(1);
            Assert.Equal(0, hits);
            wall.SendMessage("OnCollisionStay", Touch(ghost, new Vector3(0f, 0.3f, 0f), Vector3.up));
            Player.Frames(1);
            Assert.Equal(0, hits);
            wall.SendMessage("OnCollisionStay", Touch(spike, new Vector3(0f, 0.3f, 0f), Vector3.up));
            Player.Frames(1);
            Assert.Equal(1, hits);
        }

        [Fact]
        public void TheCollisionDetectorSeesAnObjectThatWasJustActivated()
        {
            CollisionDetector detector = new GameObject("sensor").AddComponent<CollisionDetector>();
            GameObject door = new GameObject("door");
            door.SetActive(false);
            door.AddComponent<ActivationTracker>();

            door.SetActive(true);
            detector.gameObject.SendMessage("OnCollisionEnter", Touch(door, Vector3.zero, Vector3.up));
            Assert.True(detector.ActivatedThisFrame());
            Player.Frames(3);
            Assert.False(detector.ActivatedThisFrame());
            Assert.Single(detector.GetCollisions());
        }
    }
}
