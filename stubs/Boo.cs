// Replacement for the Boo runtime (Boo.Lang, Boo.Lang.Runtime), written from its callers in src/:
// late binding by reflection and the generator bases of the compiled iterators. Called members only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Boo.Lang
{
	[AttributeUsage(AttributeTargets.All)]
	public class DuckTypedAttribute : Attribute
	{
	}

	public abstract class GenericGenerator<T> : IEnumerable<T>
	{
		public abstract IEnumerator<T> GetEnumerator();

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public abstract class GenericGeneratorEnumerator<T> : IEnumerator<T>
	{
		protected int _state;

		protected T _current;

		public T Current => _current;

		object IEnumerator.Current => _current;

		public abstract bool MoveNext();

		public void Reset() => throw new NotSupportedException();

		public void Dispose()
		{
		}

		protected bool Yield(int state, T value)
		{
			_state = state;
			_current = value;
			return true;
		}
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		static bool IsNumeric(Type type) => Type.GetTypeCode(type) >= TypeCode.SByte && Type.GetTypeCode(type) <= TypeCode.Decimal;

		static bool IsNumber(object value) => value != null && IsNumeric(value.GetType());

		public static bool ToBool(object value) => value is bool b ? b : IsNumber(value) ? Convert.ToDouble(value) != 0 : value != null;

		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (IsNumber(lhs) && IsNumber(rhs))
			{
				return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			}
			return lhs == null ? rhs == null : lhs.Equals(rhs);
		}

		public static object InvokeBinaryOperator(string operatorName, object lhs, object rhs)
		{
			if (operatorName == "op_Addition" && (lhs is string || rhs is string))
			{
				return string.Concat(lhs, rhs);
			}
			if (IsNumber(lhs) && IsNumber(rhs))
			{
				return Arithmetic(operatorName, lhs, rhs);
			}
			return Call(null, operatorName, new[] { lhs, rhs }, lhs.GetType().GetMethods().Concat(rhs.GetType().GetMethods()));
		}

		public static object InvokeUnaryOperator(string operatorName, object operand)
		{
			if (operatorName == "op_UnaryNegation" && IsNumber(operand))
			{
				return Arithmetic("op_Subtraction", 0, operand);
			}
			return Call(null, operatorName, new[] { operand }, operand.GetType().GetMethods());
		}

		// Numbers work in the wider of the two types, at least int; a division gives the exact quotient.
		static object Arithmetic(string operatorName, object lhs, object rhs)
		{
			double a = Convert.ToDouble(lhs), b = Convert.ToDouble(rhs);
			var type = (TypeCode)Math.Max((int)TypeCode.Int32, Math.Max((int)Type.GetTypeCode(lhs.GetType()), (int)Type.GetTypeCode(rhs.GetType())));
			switch (operatorName)
			{
				case "op_Addition": return Convert.ChangeType(a + b, type);
				case "op_Subtraction": return Convert.ChangeType(a - b, type);
				case "op_Multiply": return Convert.ChangeType(a * b, type);
				case "op_Division": return Convert.ChangeType(a / b, type < TypeCode.Single ? TypeCode.Single : type);
				case "op_LessThan": return a < b;
				case "op_GreaterThan": return a > b;
				case "op_LessThanOrEqual": return a <= b;
				case "op_GreaterThanOrEqual": return a >= b;
			}
			throw new MissingMethodException(operatorName);
		}

		public static string op_Addition(string lhs, object rhs) => lhs + rhs;

		public static object GetProperty(object target, string name)
		{
			PropertyInfo property = target.GetType().GetProperty(name);
			return property != null ? property.GetValue(target) : Field(target, name).GetValue(target);
		}

		public static void SetProperty(object target, string name, object value)
		{
			PropertyInfo property = target.GetType().GetProperty(name);
			if (property != null)
			{
				property.SetValue(target, Coerce(value, property.PropertyType));
			}
			else
			{
				FieldInfo field = Field(target, name);
				field.SetValue(target, Coerce(value, field.FieldType));
			}
		}

		static FieldInfo Field(object target, string name) => target.GetType().GetField(name) ?? throw new MissingMemberException(target.GetType().Name, name);

		// A System.Type as target calls its static method.
		public static object Invoke(object target, string name, object[] args)
		{
			if (target is Type type)
			{
				return Call(null, name, args, type.GetMethods(BindingFlags.Public | BindingFlags.Static));
			}
			return Call(target, name, args, target.GetType().GetMethods());
		}

		static object Call(object target, string name, object[] args, IEnumerable<MethodInfo> methods)
		{
			// Takes the first method, in the order reflection lists them, whose name and argument
			// count match and whose every argument fits. Boo's own dispatcher instead ranks all
			// the candidates and picks the best match, so with overloads this stub may call a
			// different one.
			foreach (MethodInfo method in methods.Where(m => m.Name == name))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length == args.Length && parameters.Zip(args, Fits).All(fits => fits))
				{
					object[] converted = parameters.Select((p, i) => Coerce(args[i], p.ParameterType)).ToArray();
					return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, converted, null);
				}
			}
			throw new MissingMethodException(name);
		}

		static bool Fits(ParameterInfo parameter, object arg) =>
			arg == null ? !parameter.ParameterType.IsValueType : parameter.ParameterType.IsInstanceOfType(arg) || IsNumber(arg) && IsNumeric(parameter.ParameterType);

		static IList Indexed(object target, string name) => (IList)(name.Length > 0 ? GetProperty(target, name) : target);

		public static object GetSlice(object target, string name, object[] args) => Indexed(target, name)[Convert.ToInt32(args[0])];

		public static void SetSlice(object target, string name, object[] args) => Indexed(target, name)[Convert.ToInt32(args[0])] = args[args.Length - 1];

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
			{
				return value;
			}
			return IsNumber(value) && IsNumeric(toType) ? Convert.ChangeType(value, toType) : throw new InvalidCastException(value.GetType() + " to " + toType);
		}

		public static float UnboxSingle(object value) => Convert.ToSingle(value);

		public static int UnboxInt32(object value) => (int)Convert.ToDouble(value);
	}
}
