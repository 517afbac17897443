/*
 * Checks whether a string is a well-formed 13-digit South African ID number. Verify strips
 * delimiters and hands the rest to _IsValid, which checks the length, rejects a 00 month or day,
 * matches the field layout, and then compares the last digit with a computed check digit.
 */
namespace Caltavex.Backend.Agent.Controller.Classifier.Verifiers
{
	public class SouthAfricanIdNumberVerifier : IPatternVerifier
	{
		private const int VALID_LENGTH = 13;
		private const int CONTROL_DIGIT_LOCATION = 12;
		private const int CONTROL_DIGIT_CHECK_VALUE = 10;
		private const int CONTROL_DIGIT_CHECK_EXCEPTION_VALUE = 9;

		private const string REGEX_ID_PATTERN = @"(?<Year>[0-9][0-9])(?<Month>([0][1-9])|([1][0-2]))(?<Day>([0-2][0-9])|([3][0-1]))(?<Gender>[0-9])(?<Series>[0-9]{3})(?<Citizenship>[0-9])(?<Uniform>[0-9])(?<Control>[0-9])";
	
		public bool Verify(string str)
		{
			str = PatternVerificationUtils.RemoveDeilimiters(str);

			return _IsValid(str);
		}

		public bool _IsValid(string id)
		{
			if (id.Length != VALID_LENGTH)
			{
				return false;
			}

			// The regex already excludes month 00 but its Day group allows 00, so this check is
			// what rejects a zero day.
			if (id.Substring(2, 2) == "00" || id.Substring(4, 2) == "00")
			{
				return false;
			}

			if (!System.Text.RegularExpressions.Regex.IsMatch(id, "^" + REGEX_ID_PATTERN + "$"))
			{
				return false;
			}

			int Sum = 0;
			int C = 0;
			int UnitsDigit = 0;
			int Tens = -1;
			int temp = 0;

			System.Text.StringBuilder str = new System.Text.StringBuilder();  
			string P2 = null;

			// Example 9202204720083: the digits at even indexes 9,0,2,4,2,0 sum to 17, and the
			// odd-index digits form 220708, doubled to 441416, whose digits sum to 20.
			for (int i = 0; i < CONTROL_DIGIT_LOCATION; i = i + 2)
			{
				Sum = Sum + int.Parse(id[i].ToString());
			}

			for (int i = 1; i < CONTROL_DIGIT_LOCATION; i = i + 2)
			{
				str.Append(id[i]);
			}

			temp = int.Parse(str.ToString()) * 2;
			P2 = temp.ToString();

			for (int j = 0; j < P2.Length; j++)
			{
				C = C + int.Parse(P2[j].ToString());
			}

			UnitsDigit = Sum + C;
			// With the example's total of 37, Tens is 10 - 7 = 3, which matches the last digit.
			// UnitsDigit % 10 is 0 to 9, so Tens is 1 to 10.
			Tens = CONTROL_DIGIT_CHECK_VALUE - UnitsDigit % 10;

			if (Tens == int.Parse(id[CONTROL_DIGIT_LOCATION].ToString()))
			{
				return true;
			}

			// Only a Tens of 10 reaches here, and a control digit of 0 is accepted for it.
			if (Tens > CONTROL_DIGIT_CHECK_EXCEPTION_VALUE)
			{
				if (int.Parse(id[CONTROL_DIGIT_LOCATION].ToString()) == 0)
				{
					return true;
				}
				return false;
			}

			return false;
		}
	}
}
