// Stand-in for NLipsum.Core.LipsumGenerator (the NLipsum package is not served):
// only the members Helpers/Utilities.cs calls, generating lorem ipsum text from a fixed word list.
using System;
using System.Linq;
using System.Text;

namespace NLipsum.Core
{
	public class LipsumGenerator
	{
		private static readonly string[] Words = ("lorem ipsum dolor sit amet consectetur adipiscing elit sed do eiusmod tempor incididunt ut labore " +
			"et dolore magna aliqua enim ad minim veniam quis nostrud exercitation ullamco laboris nisi aliquip ex ea commodo consequat " +
			"duis aute irure in reprehenderit voluptate velit esse cillum fugiat nulla pariatur excepteur sint occaecat cupidatat non " +
			"proident sunt culpa qui officia deserunt mollit anim id est laborum").Split(' ');

		private readonly Random _random = new Random();

		public string[] GenerateWords(int count) =>
			Enumerable.Range(0, count).Select(_ => Words[_random.Next(Words.Length)]).ToArray();

		public string[] GenerateSentences(int count) =>
			Enumerable.Range(0, count).Select(_ => Sentence()).ToArray();

		public string[] GenerateParagraphs(int count) =>
			Enumerable.Range(0, count).Select(_ => string.Join(" ", GenerateSentences(_random.Next(3, 7)))).ToArray();

		public string[] GenerateCharacters(int count)
		{
			var text = new StringBuilder();
			while (text.Length < count)
				text.Append(Sentence()).Append(' ');
			return new[] { text.ToString(0, count) };
		}

		public string GenerateLipsumHtml(int paragraphs) =>
			string.Concat(GenerateParagraphs(paragraphs).Select(p => "<p>" + p + "</p>"));

		private string Sentence()
		{
			var words = GenerateWords(_random.Next(5, 13));
			words[0] = char.ToUpper(words[0][0]) + words[0].Substring(1);
			return string.Join(" ", words) + ".";
		}
	}
}
