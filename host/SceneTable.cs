using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    // What each scene of the build holds (the scenes themselves are not part of the source): its root objects, by the components they carry.
    public static class SceneTable
    {
        public static IList<SceneContent> Scenes
        {
            get
            {
                return new List<SceneContent>
                {
                    new SceneContent("Start", Root(typeof(EntrypointLoaderInvoker))),
                    new SceneContent("Entrypoint"),
                };
            }
        }

        private static Type[] Root(params Type[] components)
        {
            return components;
        }
    }
}
