/*
 * Pairs Electron endpoints with windows by how close each document's on-screen rect is to each
 * window's bounds. Every endpoint must report a rect, otherwise nothing is paired. All
 * endpoint-window pairs within tolerance are scored and taken greedily from the lowest score, with
 * each endpoint and window used once. Paired window infos carry the document rect, and the list is
 * sorted by X, then Y.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WindowsWindowInfo = System.Collections.Generic.KeyValuePair<Ranorex.Plugin.CefHost.ChromeDebugProtocolClient, Ranorex.Plugin.CefHost.ReplaceWindowInfo>;
using static Ranorex.Plugin.CefHost.HwndToDomMapper;
using Ranorex.Common.Collections;

namespace Ranorex.Plugin.CefHost
{
    internal sealed class ElectronStrategy : IMapStrategy
    {
        /// <summary>
        /// Largest accepted difference in pixels for width and height (SizeTolerance) and for X and
        /// Y (PositionTolerance) in TryScore.
        /// </summary>
        private const int SizeTolerance = 64;
        private const int PositionTolerance = 128;
        public CefResult<WindowsWindowInfo[]> Map(
            IDictionary<ChromeDebugProtocolClient, ReplaceWindowInfo> knownMappings,
            ChromeDebugProtocolClient[] unboundEndpoints,
            ReplaceWindowInfo[] unboundWindowInfos,
            CefFramework frameWork)
        {
            if(frameWork != CefFramework.Electron)
            {
                return Empty();
            }

            // Collect rects of documents
            var documentRects = new List<Rectangle>(unboundEndpoints.Length);
            foreach (var endpoint in unboundEndpoints)
            {
                var rect = endpoint.GetDocumentWindowRectInternal(frameWork);
                if (rect == null)
                {
                    // One missing rect aborts the whole mapping instead of pairing the rest.
                    return Empty();
                }
                documentRects.Add(rect.Value);
            }

            // Score all of the <windows x documents> pairs for fitness
            var scoredPairs = new List<(int endpointIndex, int windowIndex, int score)>();
            for (int e = 0; e < unboundEndpoints.Length; e++)
            {
                for (int w = 0; w < unboundWindowInfos.Length; w++)
                {
                    if (TryScore(documentRects[e], unboundWindowInfos[w].Bounds, out var score))
                    {
                        scoredPairs.Add((e, w, score));
                    }
                }
            }
            scoredPairs = scoredPairs.OrderBy(p => p.score).ToList();

            var usedEndpoints = new HashSet<int>();
            var usedWindows = new HashSet<int>();
            var results = new List<WindowsWindowInfo>();
            foreach (var pair in scoredPairs)
            {
                if (usedEndpoints.Contains(pair.endpointIndex) || usedWindows.Contains(pair.windowIndex))
                {
                    continue;
                }
                // Skips a pair when another still-free pair with the same score shares its
                // endpoint or window, since the choice between them is ambiguous; the skipped pair
                // is not marked used, so its endpoint and window can still match a later,
                // higher-scored pair.
                if (scoredPairs.Any(q => q != pair
                                         && q.score == pair.score
                                         && !usedEndpoints.Contains(q.endpointIndex)
                                         && !usedWindows.Contains(q.windowIndex)
                                         && (q.endpointIndex == pair.endpointIndex || q.windowIndex == pair.windowIndex)))
                {
                    continue;
                }
                usedEndpoints.Add(pair.endpointIndex);
                usedWindows.Add(pair.windowIndex);
                // The window info is combined with the endpoint's document rect.
                results.Add(
                    KeyValuePair.From(unboundEndpoints[pair.endpointIndex], 
                                      new ReplaceWindowInfo(unboundWindowInfos[pair.windowIndex], documentRects[pair.endpointIndex]))
                    );
            }

            results = results.OrderBy(r => r.Value.Bounds.X).ThenBy(r => r.Value.Bounds.Y).ToList();

            return CefResult.Ok(results.ToArray());
        }

        /// <summary>
        /// Score is the sum of absolute differences in width, height, X and Y; e.g. document
        /// (0,0,800,600) against window (8,30,816,639) gives 16+39+8+30 = 93, accepted since sizes
        /// differ by at most 64 and positions by at most 128. Score is set even when false is
        /// returned.
        /// </summary>
        private static bool TryScore(Rectangle documentRect, Rectangle windowRect, out int score)
        {
            var widthDiff = System.Math.Abs(documentRect.Width - windowRect.Width);
            var heightDiff = System.Math.Abs(documentRect.Height - windowRect.Height);
            var xDiff = System.Math.Abs(documentRect.X - windowRect.X);
            var yDiff = System.Math.Abs(documentRect.Y - windowRect.Y);

            score = widthDiff + heightDiff + xDiff + yDiff;
            return widthDiff <= SizeTolerance
                && heightDiff <= SizeTolerance
                && xDiff <= PositionTolerance
                && yDiff <= PositionTolerance;
        }
    }
}
