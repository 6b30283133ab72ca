using System;
using System.Collections.Generic;
using System.Text;

namespace Ranorex.Plugin
{
    /// <summary>A parser for Java class files.</summary>
    internal class JavaClassParser
    {
        /// <summary>Represents the JavaClass.</summary>
        public class JavaClass
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="JavaClass"/> class.
            /// </summary>
            public JavaClass()
            {
                DerivedClasses = new List<JavaClass>();
            }
            /// <summary>Gets or sets the name of the class.</summary>
            /// <value> The name of the class.</value>
            public string ClassName { get; set; }

            /// <summary>Gets or sets the name of the super class.</summary>
            /// <value> The name of the super class.</value>
            public string SuperClassName { get; set; }

            /// <summary>Gets or sets the super class.</summary>
            /// <value> The super class.</value>
            public JavaClass SuperClass { get; set; }

            /// <summary>Gets or sets the derived classes.</summary>
            /// <value> The derived classes.</value>
            public List<JavaClass> DerivedClasses { get; set; }

            /// <summary>Gets or sets the class file data.</summary>
            /// <value> The data.</value>
            public byte[] Data { get; set; }
        }

        private class ParseState
        {
            public int P;
            public byte[] B;
        }

        /// <summary>Parses the given Java class file.</summary>
        /// <param name="clazz">Java class file data.</param>
        public static JavaClass Parse(byte[] clazz)
        {
            var enc = Encoding.UTF8;
            var cv = new ParseState { B = clazz, P = 0 };

            const uint
                JAVA_MAGIC = 0xCAFEBABE;

            const int
                TAG_UTF8 = 1,
                TAG_CLASSREF = 7;

            // Class files start with the fixed magic number; anything else is rejected before
            // reading further.
            if (ru4(cv) != JAVA_MAGIC)
                throw new Exception("Invalid class signature.");
            // Minor and major version are skipped unchecked.
            ru2(cv);
            ru2(cv);
            int constant_pool_count = ru2(cv);
            string[] constant_pool = new string[constant_pool_count];
            int[] class_name = new int[constant_pool_count];
            // Pool indexes start at 1, so slot 0 stays null/0.
            for (int i = 1; i < constant_pool_count; i++)
            {
                int tag = ru1(cv);
                if (tag == TAG_UTF8)
                {
                    int bLen = ru2(cv);
                    // Modified UTF-8 is decoded as plain UTF-8, which can differ for NUL and
                    // supplementary characters.
                    constant_pool[i] = enc.GetString(cv.B, cv.P, bLen);
                    cv.P += bLen;
                }
                else if (tag == TAG_CLASSREF)
                {
                    class_name[i] = ru2(cv);
                }
                else if (tag == 7 || tag == 8 || tag == 16)
                {
                    ru2(cv);
                }
                else if (tag == 3 || tag == 4 || tag == 9 || tag == 10 || tag == 11 || tag == 12 || tag == 17 || tag == 18)
                {
                    ru4(cv);
                }
                else if (tag == 15)
                {
                    ru1(cv);
                    ru2(cv);
                }
                else if (tag == 5 || tag == 6)
                {
                    ru4(cv);
                    ru4(cv);
                    // Long and double entries take two pool slots, so the index skips one.
                    i++;
                }
                else
                {
                    throw new Exception("Invalid constant pool tag encountered.");
                }
            }
            ru2(cv); // access_flags
            int this_class = ru2(cv);
            int super_class = ru2(cv);
            // A super_class of 0 (only for the root class) resolves through slot 0, which holds
            // null.
            return new JavaClass { ClassName = constant_pool[class_name[this_class]], SuperClassName = constant_pool[class_name[super_class]], Data = clazz };
        }

        /// <summary>Resolves load order of the unordered Java classes array.</summary>
        /// <param name="inputs">The unordered array of classes.</param>
        /// <returns>An ordered list of JavaClass objects.</returns>
        public static List<JavaClass> ResolveLoadOrder(List<JavaClass> inputs)
        {
            var modules = new Dictionary<string, JavaClass>();
            // A duplicate class name keeps the last input.
            foreach (var input in inputs)
                modules[input.ClassName] = input;
            foreach (var kvp in modules)
            {
                var module = kvp.Value;

                // Superclasses outside the input set are ignored, so such classes become roots.
                if (module.SuperClassName != null && modules.ContainsKey(module.SuperClassName))
                {
                    module.SuperClass = modules[module.SuperClassName];
                    module.SuperClass.DerivedClasses.Add(module);
                }
            }

            var queue = new Queue<JavaClass>();
            // Breadth-first from the roots puts every class after its superclass; classes in a
            // superclass cycle have no root and are left out of the result.
            foreach (var kvp in modules)
                if (kvp.Value.SuperClass == null)
                    queue.Enqueue(kvp.Value);

            var finalizedModules = new List<JavaClass>();
            while (queue.Count > 0)
            {
                var n = queue.Dequeue();
                finalizedModules.Add(n);
                foreach (var dm in n.DerivedClasses)
                    queue.Enqueue(dm);
            }

            return finalizedModules;
        }

        // reads 4 bytes and returns an unsigned int and moves the index
        static uint ru4(ParseState s)
        {
            uint v = u4(s);
            s.P += 4;
            return v;
        }

        // reads 2 bytes and returns an unsigned int and moves the index
        static int ru2(ParseState s)
        {
            int v = u2(s);
            s.P += 2;
            return v;
        }
        static int ru1(ParseState s)
        {
            int v = s.B[s.P];
            s.P++;
            return v;
        }

        // returns an unsigned int built from 2 bytes
        static int u2(ParseState s)
        {
            // Big-endian: bytes 0x01 0x02 give 258.
            return ((int)s.B[s.P] << 8 | s.B[s.P + 1]);
        }

        // returns an unsigned int built from 4 bytes
        static uint u4(ParseState s)
        {
            // Big-endian: bytes CA FE BA BE give 0xCAFEBABE.
            return ((uint)s.B[s.P] << 24 | (uint)s.B[s.P + 1] << 16 | (uint)s.B[s.P + 2] << 8 | (uint)s.B[s.P + 3]);
        }
    }
}
