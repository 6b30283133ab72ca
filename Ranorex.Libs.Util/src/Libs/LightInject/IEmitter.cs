/*
 * Interface for generating IL. The Emit overloads add an opcode with no operand, or with an
 * integer, byte, type, constructor, local or method operand, and Instructions holds the resulting
 * list. DeclareLocal creates local variables.
 */
namespace Ranorex.Libs.LightInject
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Reflection.Emit;

    internal interface IEmitter
    {
        Type StackType { get; }

        List<Instruction> Instructions { get; }

        void Emit(OpCode code);

        void Emit(OpCode code, int arg);

        void Emit(OpCode code, sbyte arg);

        void Emit(OpCode code, byte arg);

        void Emit(OpCode code, Type type);

        void Emit(OpCode code, ConstructorInfo constructor);

        void Emit(OpCode code, LocalBuilder localBuilder);
        
        void Emit(OpCode code, MethodInfo methodInfo);

        LocalBuilder DeclareLocal(Type type);
    }
}
