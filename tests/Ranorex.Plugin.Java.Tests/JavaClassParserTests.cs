/*
 * Builds a minimal class file byte by byte and checks that JavaClassParser reads its own name and
 * superclass. The constant pool includes method type, method handle and invokedynamic entries, so
 * the parser must step over those entry kinds to reach the class names.
 */
using System.Collections.Generic;
using System.Text;
using Xunit;

namespace Ranorex.Plugin.Java.Tests
{
    public class JavaClassParserTests
    {
        /// <summary>
        /// Appends a UTF-8 pool entry: tag 1, then the byte length high byte first, then the bytes.
        /// For example, "()V" is three bytes, so it is written as 1, 0, 3 followed by those bytes.
        /// </summary>
        static void Utf8(List<byte> b, string s)
        {
            var bytes = Encoding.UTF8.GetBytes(s);
            b.Add(1);
            b.Add((byte)(bytes.Length >> 8));
            b.Add((byte)bytes.Length);
            b.AddRange(bytes);
        }

        [Fact]
        public void AClassWithALambdaHasItsNameAndSuperClassRead()
        {
            // magic, version 52.0, then 8 pool entries: #1 "A", #2 class #1, #3 "java/lang/Object", #4 class #3,
            // #5 "()V", #6 method type #5, #7 method handle (kind 6, ref #4), #8 invokedynamic (bootstrap 0, #5)
            var b = new List<byte> { 0xCA, 0xFE, 0xBA, 0xBE, 0, 0, 0, 52, 0, 9 };
            Utf8(b, "A");
            b.AddRange(new byte[] { 7, 0, 1 });
            Utf8(b, "java/lang/Object");
            b.AddRange(new byte[] { 7, 0, 3 });
            Utf8(b, "()V");
            b.AddRange(new byte[] { 16, 0, 5 });
            b.AddRange(new byte[] { 15, 6, 0, 4 });
            b.AddRange(new byte[] { 18, 0, 0, 0, 5 });
            // access flags, this class #2, super class #4
            b.AddRange(new byte[] { 0, 0x21, 0, 2, 0, 4 });

            // The byte list ends right after the superclass index, so the parser is given no
            // interfaces, fields or methods.
            var clazz = JavaClassParser.Parse(b.ToArray());

            Assert.Equal("A", clazz.ClassName);
            Assert.Equal("java/lang/Object", clazz.SuperClassName);
        }
    }
}
