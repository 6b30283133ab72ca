/*
 * Pairs an IL opcode with its operand, which is held as object because operand types vary.
 */
namespace Ranorex.Libs.LightInject
{
    using System.Reflection.Emit;

    internal class Instruction
    {
        public Instruction(OpCode code, object argument)
        {
            Code = code;
            Argument = argument;
        }

        public OpCode Code { get; }

        public object Argument { get; }
    }
}
