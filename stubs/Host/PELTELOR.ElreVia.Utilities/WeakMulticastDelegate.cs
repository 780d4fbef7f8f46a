// Stands in for the host framework's WeakMulticastDelegate.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace PELTELOR.ElreVia.Utilities
{
	public class WeakMulticastDelegate
	{
		private readonly WeakReference _target;
		private readonly MethodInfo _method;
		private readonly WeakMulticastDelegate _next;

		private WeakMulticastDelegate(Delegate handler, WeakMulticastDelegate next)
		{
			_target = handler.Target != null ? new WeakReference(handler.Target) : null;
			_method = handler.Method;
			_next = next;
		}

		private bool IsAlive
		{
			get { return _target == null || _target.IsAlive; }
		}

		private bool Matches(Delegate handler)
		{
			return _method == handler.Method && (_target == null ? handler.Target == null : ReferenceEquals(_target.Target, handler.Target));
		}

		public static WeakMulticastDelegate Combine(WeakMulticastDelegate wmd, Delegate handler)
		{
			if (handler == null)
				return wmd;
			foreach (Delegate single in handler.GetInvocationList())
				wmd = new WeakMulticastDelegate(single, wmd);
			return wmd;
		}

		public static WeakMulticastDelegate CombineUnique(WeakMulticastDelegate wmd, Delegate handler)
		{
			if (handler == null)
				return wmd;
			foreach (Delegate single in handler.GetInvocationList())
			{
				bool found = false;
				for (WeakMulticastDelegate d = wmd; d != null && !found; d = d._next)
					found = d.Matches(single);
				if (!found)
					wmd = new WeakMulticastDelegate(single, wmd);
			}
			return wmd;
		}

		public static WeakMulticastDelegate Remove(WeakMulticastDelegate wmd, Delegate handler)
		{
			if (wmd == null || handler == null)
				return wmd;
			WeakMulticastDelegate rest = Remove(wmd._next, handler);
			if (!wmd.IsAlive || wmd.Matches(handler))
				return rest;
			return rest == wmd._next ? wmd : new WeakMulticastDelegate(wmd, rest);
		}

		private WeakMulticastDelegate(WeakMulticastDelegate source, WeakMulticastDelegate next)
		{
			_target = source._target;
			_method = source._method;
			_next = next;
		}

		/// <summary>
		/// Calls the living handlers in the order they were added.
		/// </summary>
		public void Invoke(object[] args)
		{
			if (_next != null)
				_next.Invoke(args);
			if (_target == null)
				_method.Invoke(null, args);
			else
			{
				object target = _target.Target;
				if (target != null)
					_method.Invoke(target, args);
			}
		}
	}
}
