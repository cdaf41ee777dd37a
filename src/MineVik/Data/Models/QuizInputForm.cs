/*
 * Callers load a question's flags before showing it and save them before moving on, so the map
 * keeps each question's answers as numbers 1 to 4.
 */
namespace MineVik.Data.Models;

/// <summary>
/// The quiz answers: the current question's four checked flags and the answers kept for each question (by question id).
/// </summary>
public class QuizInputForm
{
    private readonly bool[] _checked = new bool[4];

    public bool IsAnswer1Checked { get => _checked[0]; set => _checked[0] = value; }

    public bool IsAnswer2Checked { get => _checked[1]; set => _checked[1] = value; }

    public bool IsAnswer3Checked { get => _checked[2]; set => _checked[2] = value; }

    public bool IsAnswer4Checked { get => _checked[3]; set => _checked[3] = value; }

    public Dictionary<int, List<int>> QuizAnswers { get; } = [];

    public void LoadAnswers(int questionId)
    {
        // An unseen question gets an empty list, so all four flags clear.
        var answers = QuizAnswers.GetValueOrDefault(questionId) ?? [];
        for (var i = 0; i < 4; i++) _checked[i] = answers.Contains(i + 1);
    }

    /// <summary>
    /// E.g. answers 1 and 3 checked save as [1, 3], replacing any earlier list for that id.
    /// </summary>
    public void SaveAnswers(int questionId) => QuizAnswers[questionId] = Enumerable.Range(1, 4).Where(n => _checked[n - 1]).ToList();

    public bool IsAnyAnswerSelected() => _checked.Any(c => c);

    public void Clear() => Array.Clear(_checked);

    public void SetRadioAnswer(int answer)
    {
        // Checks only the given answer; a number outside 1 to 4 clears all four.
        for (var i = 0; i < 4; i++) _checked[i] = i + 1 == answer;
    }
}
