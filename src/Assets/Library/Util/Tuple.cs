/*
 * Immutable two- and three-value holders whose properties are set once by an internal constructor.
 * Code outside the assembly gets them through the static Create overloads, which infer the type
 * arguments from the values passed.
 */
namespace PelbeLor.Library
{
	public class Tuple<T1, T2>
	{
		internal Tuple(T1 first, T2 second)
		{
			First   = first;
			Second  = second;
		}

		public T1 First { get; private set; }
		public T2 Second { get; private set; }
	}

	public class Tuple<T1, T2, T3>
	{
		internal Tuple(T1 first, T2 second, T3 third)
		{
			First   = first;
			Second  = second;
		    Third   = third;
		}

		public T1 First { get; private set; }
		public T2 Second { get; private set; }
		public T3 Third { get; private set; }
	}

	public static class Tuple
	{
		public static Tuple<T1, T2> Create<T1, T2>(T1 first, T2 second)
		{
			return new Tuple<T1, T2>(first, second);
		}

		public static Tuple<T1, T2, T3> Create<T1, T2, T3>(T1 first, T2 second, T3 third)
		{
			return new Tuple<T1, T2, T3>(first, second, third);
		}
	}
}
