using System;
using System.Reflection;
using System.Reflection.Emit;

namespace AI.Reflection.FluentILGenerator
{
    public static class ILGeneratorExtensions
    {
        /// <summary>
        /// Wraps the generator so that instructions are emitted as a chain of calls.
        /// </summary>
        public static FluentEmitter Fluent(this ILGenerator generator) => new(generator);
    }

    /// <summary>
    /// Emits one instruction per call into the wrapped generator and returns itself.
    /// </summary>
    public sealed class FluentEmitter
    {
        private readonly ILGenerator _generator;

        public FluentEmitter(ILGenerator generator)
        {
            _generator = generator ?? throw new ArgumentNullException(nameof(generator));
        }

        public FluentEmitter Ldarg_0() => Emit(OpCodes.Ldarg_0);

        public FluentEmitter Ldarg_1() => Emit(OpCodes.Ldarg_1);

        public FluentEmitter Ldarg_2() => Emit(OpCodes.Ldarg_2);

        public FluentEmitter Ldarg_3() => Emit(OpCodes.Ldarg_3);

        /// <summary>
        /// Loads the argument with the given index; ldarg.s holds indexes up to 255, above that
        /// the long form is emitted.
        /// </summary>
        public FluentEmitter Ldarg_S(int index)
        {
            if (index <= byte.MaxValue)
                _generator.Emit(OpCodes.Ldarg_S, (byte)index);
            else
                _generator.Emit(OpCodes.Ldarg, (short)index);

            return this;
        }

        public FluentEmitter Castclass(Type type)
        {
            _generator.Emit(OpCodes.Castclass, type);
            return this;
        }

        public FluentEmitter Newobj(ConstructorInfo constructor)
        {
            _generator.Emit(OpCodes.Newobj, constructor);
            return this;
        }

        public FluentEmitter Ret() => Emit(OpCodes.Ret);

        private FluentEmitter Emit(OpCode opCode)
        {
            _generator.Emit(opCode);
            return this;
        }
    }
}
