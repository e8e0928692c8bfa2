/*
 * Checks two ways of setting renderer sorting orders from height. SimpleYSorter, added to an
 * object, orders that object's child renderers from a sorting point's world y times -100, rounded,
 * and follows the object as it moves. Sorter, a scene object, ranks the active SortablePart
 * objects by height every 0.1 s and numbers their "LevelObjects" renderers from 0 at the top.
 * Child renderers start at order 99, so any left untouched still show 99.
 */
using System;
using System.Collections.Generic;
using Belmera.Game.Resources;
using Belmera.Game.Sorting;
using Belmera.Game.TaskManagement;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineStandIn;

namespace Belmera.Game.Tests
{
    public class SortingTests : SceneTest
    {
        [Fact]
        public void YSorterOrdersRenderersFromTheSortingPointHeight()
        {
            var renderers = new List<Renderer>();
            // At y 2.3 the base order is 2.3 x -100 = -230, and each renderer adds its index: -230
            // for index 0, -228 for index 2.
            Build("House", new Vector3(0, 2.3f), gameObject =>
            {
                renderers.AddRange(new[] { Child(gameObject), Child(gameObject), Child(gameObject) });
                Add<SimpleYSorter>(gameObject, ("_sortingLayer", "LevelObjects"), ("_ignoreRenderers", new List<Renderer> { renderers[1] }));
            });

            // The ignored renderer keeps its layer and order but still uses up an index.
            Assert.Equal(new[] { -230, 99, -228 }, renderers.ConvertAll(r => r.sortingOrder));
            // Sorted renderers move to the given layer; the ignored one stays on "Default".
            Assert.Equal(new[] { "LevelObjects", "Default", "LevelObjects" }, renderers.ConvertAll(r => r.sortingLayerName));
        }

        [Fact]
        public void InvertedYSorterCountsDownFromTheRotatedPointRoundedHalfToEven()
        {
            var renderers = new List<Renderer>();
            Build("Tower", new Vector3(0, 0.625f), gameObject =>
            {
                gameObject.transform.rotation = Quaternion.Euler(0, 0, 180);
                renderers.AddRange(new[] { Child(gameObject), Child(gameObject) });
                // With _invertOrder each later renderer gets one less instead of one more, so -12
                // is followed by -13.
                Add<SimpleYSorter>(gameObject, ("_sortingPoint", new Vector3(0, 0.5f)), ("_invertOrder", true));
            });

            // The point turned upside down sits at y 0.125, and -12.5 rounds to -12.
            Assert.Equal(new[] { -12, -13 }, renderers.ConvertAll(r => r.sortingOrder));
        }

        [Fact]
        public void YSorterFollowsARunnerThatMoves()
        {
            var workers = Create<WorkerResource>();
            BuildStraightRoad(5);
            var task = TaskAsset((workers, 1));
            // The work spot is the site plus its offset, (4, 0.5), above the road, so the worker
            // ends higher than it started.
            var site = BuildWorkSite("Site", new Vector3(4, 1), new List<Task> { task }, new Vector3(0, -0.5f));
            var worker = BuildWorker("Worker", Vector3.zero, workers);
            // The sorter joins the worker the way a prefab holds it: added while the object is inactive.
            worker.gameObject.SetActive(false);
            var renderer = Child(worker.gameObject);
            // No sorting point is given, so the orders follow the worker's own position.
            Add<SimpleYSorter>(worker.gameObject);
            worker.gameObject.SetActive(true);
            Tick(0.02f);

            // The only worker takes the task and runs to the spot within the next four seconds.
            TaskManager.Instance.AddTask(site, task);
            Run(4f);

            Assert.True(worker.transform.position.y > 0.25f);
            // One renderer at index 0, so its order is just y x -100 rounded, taken at the
            // worker's final height.
            Assert.Equal(Mathf.RoundToInt(worker.transform.position.y * -100), renderer.sortingOrder);
        }

        [Fact]
        public void SorterGivesHigherPartsLowerOrdersEveryTenthOfASecond()
        {
            Build("Sorter", Vector3.zero, gameObject => gameObject.AddComponent<Sorter>());
            // Low sits at y 0 with one renderer, High at y 1 with two; the list runs low, then
            // high.
            var low = Part("Low", 0, null, out var lowRenderers);
            Part("High", 1, null, out var highRenderers, 2);
            var renderers = new List<Renderer>(lowRenderers);
            renderers.AddRange(highRenderers);

            Run(0.1f);
            // High is on top, so its renderers take 0 and 1 and low's takes 2.
            Assert.Equal(new[] { 2, 0, 1 }, renderers.ConvertAll(r => r.sortingOrder));
            low.transform.position = new Vector3(0, 2);
            // Only 0.08 s after the last sort the move to y 2 is not yet seen; the next 0.02 s
            // tick reaches 0.1 s and re-sorts, putting low first.
            Run(0.08f);
            Assert.Equal(new[] { 2, 0, 1 }, renderers.ConvertAll(r => r.sortingOrder));
            Tick(0.02f);
            Assert.Equal(new[] { 0, 1, 2 }, renderers.ConvertAll(r => r.sortingOrder));
        }

        [Fact]
        public void SorterTakesOnlyEachPartsOwnLevelObjectsRenderers()
        {
            Build("Sorter", Vector3.zero, gameObject => gameObject.AddComponent<Sorter>());
            GameObject inner = null;
            var renderers = new List<Renderer>();
            // Outer, at y 1, holds a "Default" renderer and the Inner part at y 0.5, parented
            // keeping its world height.
            Part("Outer", 1, gameObject =>
            {
                renderers.Add(Child(gameObject, "Default"));
                // A nested part's renderer belongs to that part alone.
                inner = Part("Inner", 0.5f, null, out var innerRenderers);
                inner.transform.SetParent(gameObject.transform, true);
                renderers.AddRange(innerRenderers);
            }, out var outerRenderers);
            Part("Bottom", 0, null, out var bottomRenderers);
            renderers.AddRange(outerRenderers);
            renderers.AddRange(bottomRenderers);

            Run(0.1f);
            // Outer's own renderer gets 0, Inner's 1 and Bottom's 2; the "Default" renderer keeps
            // 99.
            Assert.Equal(new[] { 99, 1, 0, 2 }, renderers.ConvertAll(r => r.sortingOrder));
            // A disabled part leaves the sorter and uses up no orders.
            inner.SetActive(false);
            Run(0.1f);
            // Bottom moves up to 1, while the inner renderer keeps the 1 it last got.
            Assert.Equal(new[] { 99, 1, 0, 1 }, renderers.ConvertAll(r => r.sortingOrder));
        }

        /// <summary>
        /// A renderer on a new child object, with order 99 on the given layer.
        /// </summary>
        private static Renderer Child(GameObject parent, string layer = "Default")
        {
            var child = new GameObject("Sprite");
            // Parenting with false keeps the local position at zero, so the renderer sits at its
            // parent's position.
            child.transform.SetParent(parent.transform, false);
            var renderer = child.AddComponent<Renderer>();
            renderer.sortingLayerName = layer;
            renderer.sortingOrder = 99;
            return renderer;
        }

        /// <summary>
        /// A sortable part at the height with the given number of "LevelObjects" renderers.
        /// </summary>
        private static GameObject Part(string name, float y, Action<GameObject> setup, out List<Renderer> renderers, int count = 1)
        {
            var own = new List<Renderer>();
            var part = Build(name, new Vector3(0, y), gameObject =>
            {
                for (var i = 0; i < count; i++)
                {
                    own.Add(Child(gameObject, "LevelObjects"));
                }

                // Setup runs after the renderers are made and before SortablePart is added, all
                // while the object is still inactive.
                setup?.Invoke(gameObject);
                gameObject.AddComponent<SortablePart>();
            });
            // A lambda can't use an out parameter, so the renderers pass through a local list.
            renderers = own;
            return part;
        }
    }
}
