/*
 * Question kinds numbered from one: multiple choice, true/false and select all.
 */
namespace MineVik.Enums;

public enum QuestionTypeEnum
{
    MultipleChoice = 1,
    TrueFalse = 2,
    SelectAll = 3
}
