/*
 * Keeps ordered lists of callbacks for zero to three arguments and invokes them in the order they
 * were added. Each class pairs a linked list, which holds the order, with a dictionary from each
 * delegate to its node. Membership checks and removal therefore need no list scan. Adding a
 * delegate that is already present does nothing, so a handler runs at most once per Call.
 */
namespace TMPro
{
    using System.Collections.Generic;

    public class FastAction
    {
        /// <summary>
        /// Invocation order: nodes are appended at the end and walked from First.
        /// </summary>
        System.Collections.Generic.LinkedList<System.Action> delegates = new System.Collections.Generic.LinkedList<System.Action>();
        /// <summary>
        /// Maps each registered delegate to its node, so Remove can unlink it directly. Delegates
        /// that share a target and method count as equal keys.
        /// </summary>
        System.Collections.Generic.Dictionary<System.Action, System.Collections.Generic.LinkedListNode<System.Action>> lookup = new System.Collections.Generic.Dictionary<System.Action, System.Collections.Generic.LinkedListNode<System.Action>>();

        public void Add(System.Action rhs)
        {
            // Duplicates are ignored; for example, Add(a), Add(b), Add(a) leaves [a, b], and Call
            // runs a then b.
            if (lookup.ContainsKey(rhs))
                return;

            // AddLast returns the new node, which is stored so it can be removed later.
            lookup[rhs] = delegates.AddLast(rhs);
        }

        public void Remove(System.Action rhs)
        {
            LinkedListNode<System.Action> node;
            // Removing a delegate that was never added is a no-op. After Remove(a) then Add(a),
            // the list [a, b] becomes [b, a].
            if (lookup.TryGetValue(rhs, out node))
            {
                lookup.Remove(rhs);
                delegates.Remove(node);
            }
        }

        public void Call()
        {
            // With no handlers registered, First is null and nothing is invoked.
            for (LinkedListNode<System.Action> node = delegates.First; node != null; node = node.Next)
                node.Value();
        }
    }

	/// <summary>
	/// Same structure as the parameterless version; Call passes one argument to every handler.
	/// </summary>
	public class FastAction<A>
	{
		System.Collections.Generic.LinkedList<System.Action<A>> delegates = new System.Collections.Generic.LinkedList<System.Action<A>>();
		System.Collections.Generic.Dictionary<System.Action<A>, System.Collections.Generic.LinkedListNode<System.Action<A>>> lookup = new System.Collections.Generic.Dictionary<System.Action<A>, System.Collections.Generic.LinkedListNode<System.Action<A>>>();

		public void Add(System.Action<A> rhs)
		{
			if (lookup.ContainsKey(rhs))
				return;

			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(System.Action<A> rhs)
		{
			LinkedListNode<System.Action<A>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		public void Call(A a)
		{
			for (LinkedListNode<System.Action<A>> node = delegates.First; node != null; node = node.Next)
				node.Value(a);
		}
	}

	/// <summary>
	/// Two-argument variant with the same duplicate and ordering rules.
	/// </summary>
	public class FastAction<A, B>
	{
		System.Collections.Generic.LinkedList<System.Action<A, B>> delegates = new System.Collections.Generic.LinkedList<System.Action<A, B>>();
		System.Collections.Generic.Dictionary<System.Action<A, B>, System.Collections.Generic.LinkedListNode<System.Action<A, B>>> lookup = new System.Collections.Generic.Dictionary<System.Action<A, B>, System.Collections.Generic.LinkedListNode<System.Action<A, B>>>();

		public void Add(System.Action<A, B> rhs)
		{
			if (lookup.ContainsKey(rhs))
				return;

			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(System.Action<A, B> rhs)
		{
			LinkedListNode<System.Action<A, B>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		public void Call(A a, B b)
		{
			for (LinkedListNode<System.Action<A, B>> node = delegates.First; node != null; node = node.Next)
				node.Value(a, b);
		}
	}

	/// <summary>
	/// Three-argument variant with the same duplicate and ordering rules.
	/// </summary>
	public class FastAction<A, B, C>
	{
		System.Collections.Generic.LinkedList<System.Action<A, B, C>> delegates = new System.Collections.Generic.LinkedList<System.Action<A, B, C>>();
		System.Collections.Generic.Dictionary<System.Action<A, B, C>, System.Collections.Generic.LinkedListNode<System.Action<A, B, C>>> lookup = new System.Collections.Generic.Dictionary<System.Action<A, B, C>, System.Collections.Generic.LinkedListNode<System.Action<A, B, C>>>();

		public void Add(System.Action<A, B, C> rhs)
		{
			if (lookup.ContainsKey(rhs))
				return;

			lookup[rhs] = delegates.AddLast(rhs);
		}

		public void Remove(System.Action<A, B, C> rhs)
		{
			LinkedListNode<System.Action<A, B, C>> node;
			if (lookup.TryGetValue(rhs, out node))
			{
				lookup.Remove(rhs);
				delegates.Remove(node);
			}
		}

		public void Call(A a, B b, C c)
		{
			for (LinkedListNode<System.Action<A, B, C>> node = delegates.First; node != null; node = node.Next)
				node.Value(a, b, c);
		}
	}
}
