using System;
using System.Collections.Generic;
using jalriNor.Cs;

/// <summary>
/// A condition on one GameContext value, written as "&lt;key&gt;&lt;op&gt;&lt;number&gt;" such as
/// "BM_highest_score&gt;=100" (op one of &gt;=, &lt;=, ==, !=, &gt;, &lt;). Listeners hear every write of
/// the key that leaves the condition true.
/// </summary>
public class GameContextBoolExpression
{
	static readonly string[] operators = { ">=", "<=", "==", "!=", ">", "<" };

	string key;
	string op;
	string operand;
	List<Action<string, object[]>> listeners = new List<Action<string, object[]>>();
	Dictionary<Action<string, object[]>, Action<string, object[]>> keyListeners = new Dictionary<Action<string, object[]>, Action<string, object[]>>();

	public static GameContextBoolExpression Get(string expression)
	{
		foreach (string o in operators) {
			int index = expression.IndexOf(o);
			if (index > 0) {
				GameContextBoolExpression e = new GameContextBoolExpression();
				e.key = expression.Substring(0, index).Trim();
				e.op = o;
				e.operand = expression.Substring(index + o.Length).Trim();
				return e;
			}
		}
		throw new FormatException("Not a condition: " + expression);
	}

	public bool IsTrue()
	{
		IComparable value = Singleton<GameContext>.Instance.GetValue(key);
		int c = value.CompareTo(Convert.ChangeType(operand, value.GetType()));
		switch (op) {
		case ">=": return c >= 0;
		case "<=": return c <= 0;
		case "==": return c == 0;
		case "!=": return c != 0;
		case ">": return c > 0;
		default: return c < 0;
		}
	}

	public void StartListening(Action<string, object[]> listener)
	{
		Action<string, object[]> keyListener = (k, messages) => {
			if (IsTrue()) {
				listener(k, messages);
			}
		};
		listeners.Add(listener);
		keyListeners[listener] = keyListener;
		Singleton<GameContext>.Instance.RegisterKeyListener(key, keyListener);
	}

	/// <summary>
	/// Drops that listener, or every listener of this expression when it is null.
	/// </summary>
	public void StopListening(Action<string, object[]> listener)
	{
		foreach (Action<string, object[]> l in listeners.ToArray()) {
			if (listener == null || l == listener) {
				Singleton<GameContext>.Instance.UnregisterKeyListener(key, keyListeners[l]);
				keyListeners.Remove(l);
				listeners.Remove(l);
			}
		}
	}
}
