// Stand-in for Unity's 2D physics as this project uses it: trigger contacts between box colliders,
// and the layers with their collision matrix, read from the project's settings file
// (ProjectSettings/Layers.txt). Not Unity: boxes do not rotate and nothing moves by itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };
        private static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static Physics2D()
        {
            var lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "Layers.txt"))
                .Where(l => l.Length > 0 && !l.StartsWith("#")).Select(l => l.Split(' ')).ToList();
            foreach (var words in lines)
            {
                layers[words[1]] = int.Parse(words[0]);
            }
            foreach (var words in lines)
            {
                foreach (var other in words.Skip(2))
                {
                    touching.Add((layers[words[1]], layers[other]));
                }
            }
        }

        private static bool Touch(int layer1, int layer2)
        {
            return touching.Contains((layer1, layer2)) || touching.Contains((layer2, layer1));
        }

        /// <summary>
        /// Pairs of enabled colliders, one with a Rigidbody2D, whose layers touch and whose boxes
        /// overlap; OnTriggerEnter2D goes to both objects when a pair begins.
        /// </summary>
        internal static void Step()
        {
            var colliders = PlayerLoop.Objects(true).SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            foreach (var a in colliders.Where(c => c.GetComponent<Rigidbody2D>() != null))
            {
                foreach (var b in colliders)
                {
                    // Unlike Unity, there is no isTrigger check: any overlapping pair on touching
                    // layers counts as a trigger contact.
                    if (a != b && !now.Contains((b, a)) && Touch(a.gameObject.layer, b.gameObject.layer) && Overlap(a, b))
                    {
                        now.Add((a, b));
                    }
                }
            }
            // Only the start of a contact is reported; this stub never sends OnTriggerStay2D or
            // OnTriggerExit2D, which Unity does.
            var begun = now.Where(p => !contacts.Contains(p)).ToList();
            contacts = now;
            foreach (var (a, b) in begun)
            {
                Enter(a, b);
                Enter(b, a);
            }
        }

        private static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position, sa = a.transform.localScale, sb = b.transform.localScale;
            // Sizes use localScale alone and no collider offset, where Unity applies the offset
            // and the world (lossy) scale.
            return Math.Abs(pa.x - pb.x) * 2 < a.size.x * sa.x + b.size.x * sb.x
                && Math.Abs(pa.y - pb.y) * 2 < a.size.y * sa.y + b.size.y * sb.y;
        }

        private static void Enter(Collider2D self, Collider2D other)
        {
            foreach (var b in self.gameObject.components.OfType<MonoBehaviour>().Where(b => b.live).ToList())
            {
                PlayerLoop.Call(b, "OnTriggerEnter2D", other);
            }
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        public static int NameToLayer(string layerName)
        {
            return Physics2D.layers.TryGetValue(layerName, out var layer) ? layer : -1;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class Rigidbody2D : Component
    {
    }
}
