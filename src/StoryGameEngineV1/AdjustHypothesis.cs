/*
 * Builds the hypothesis cards shown in the PDA, with one factory method per hypothesis. Each
 * returns a newly created PDAHypothesisData holding fixed text, a strength from 0 to 5 and a
 * variable key. Every factory sets strength first and then passes it to getRating, which turns the
 * number into the bracketed label stored in strengthText. The four training methods fill only
 * displayText, while the case methods also fill subject and three supporting sentences and join
 * them into displayText. No state is kept between calls, so the methods can be called in any
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace StoryGameEngineV1
{
  public class AdjustHypothesis
  {
    public PDAHypothesisData TrainH3()
    {
      // A new object is created on every call, so a caller can edit the returned hypothesis
      // without affecting the objects returned by later calls.
      PDAHypothesisData hypothesis = new PDAHypothesisData();
      // The two Environment.NewLine values end the first paragraph and add an empty line before
      // the second, so the text shows as two separate blocks.
      hypothesis.displayText = "Kyler has an excellent record at the agency and seems to be actively involved " +
                               "with helping make the agency better." + Environment.NewLine + Environment.NewLine +
                               "I think he is an excellent agent and I will be able to" + 
                               " learn a lot from his experience.";
      hypothesis.strength = 3;
      // strengthText is computed from the value just assigned, so this line must follow the
      // strength line; setting strength again later would leave the label describing the old
      // value.
      hypothesis.strengthText = getRating(hypothesis.strength);
      // The variable key is the method's own name, so TrainH1 through TrainH4 each produce a
      // distinct key.
      hypothesis.variable = "TrainH3";
      return hypothesis;
    }

    public PDAHypothesisData TrainH4()
    {
      PDAHypothesisData hypothesis = new PDAHypothesisData();
      hypothesis.displayText = "Once an active agent, Kyler now spends a lot more time training." + Environment.NewLine + Environment.NewLine +
                               "Since he also teaches about stress and loss, I think he has experienced a personal loss in the field maybe a fellow agent or family member.";
      // Strength 2 maps through getRating to the "Thin" label.
      hypothesis.strength = 2;
      hypothesis.strengthText = getRating(hypothesis.strength);
      hypothesis.variable = "TrainH4";
      return hypothesis;
    }

    public PDAHypothesisData TrainH1()
    {
      PDAHypothesisData hypothesis = new PDAHypothesisData();
      hypothesis.displayText = "Agent Kyler is a playboy.  I need to be carefull that he does not see me as another one of his many conquests.  I bet he does mentoring and training to prey on female agents.";
      hypothesis.strength = 2;
      hypothesis.strengthText = getRating(hypothesis.strength);
      hypothesis.variable = "TrainH1";
      return hypothesis;
    }

    public PDAHypothesisData TrainH2()
    {
      PDAHypothesisData hypothesis = new PDAHypothesisData();
      hypothesis.displayText = "Agent Kyler's online information does not make any sense.  I suspect he is intentionaly trying to confuse me or anyone trying to google him.";
      hypothesis.strength = 3;
      hypothesis.strengthText = getRating(hypothesis.strength);
      hypothesis.variable = "TrainH2";
      return hypothesis;
    }
  
    public PDAHypothesisData WilliamDidIt(List<PDAData.variableData> storedVariables)
    {
      PDAHypothesisData hypothesisData = new PDAHypothesisData();
      // The subject becomes the first line of displayText, and the three text fields follow
      // together on the next line.
      hypothesisData.subject = "Williams stole the scotch and started the fire in the warehouse";
      hypothesisData.text1 = "The police found him near the fire.";
      hypothesisData.text2 = "He had a bottle of the scotch on him and has confessed to the crime.";
      hypothesisData.text3 = "However, he lacks a motive and is now saying the confession was coerced.";
      // The result is the subject, a line break, then text1, text2 and text3 separated by two
      // spaces, for example "...in the warehouse", a new line, then "The police found him near the
      // fire.  He had a bottle of the scotch...".
      hypothesisData.displayText = hypothesisData.subject + Environment.NewLine + hypothesisData.text1 + "  " + hypothesisData.text2 + "  " + hypothesisData.text3;
      // At 4 this is the strongest hypothesis built here, and getRating labels it "Solid".
      hypothesisData.strength = 4;
      hypothesisData.strengthText = getRating(hypothesisData.strength);
      // WilliamDidNotDoIt writes the same key "MacKH1", so both Williams hypotheses share one
      // variable name but carry strengths 4 and 1.
      hypothesisData.variable = "MacKH1";
      return hypothesisData;
    }

    public PDAHypothesisData WilliamDidNotDoIt(List<PDAData.variableData> storedVariables)
    {
      PDAHypothesisData hypothesisData = new PDAHypothesisData();
      hypothesisData.subject = "Williams is in poor physical shape as is not capable of breaking into Moore's Warehouse.";
      hypothesisData.text1 = "The police found him near the fire.";
      hypothesisData.text2 = "He had a bottle of the scotch on him and has confessed to the crime.";
      hypothesisData.text3 = "However, since he physically could not do the crime - someone is trying to set him up.";
      hypothesisData.displayText = hypothesisData.subject + Environment.NewLine + hypothesisData.text1 + "  " + hypothesisData.text2 + "  " + hypothesisData.text3;
      hypothesisData.strength = 1;
      hypothesisData.strengthText = getRating(hypothesisData.strength);
      hypothesisData.variable = "MacKH1";
      return hypothesisData;
    }

    public PDAHypothesisData MooreDidIt(List<PDAData.variableData> storedVariables)
    {
      PDAHypothesisData hypothesisData = new PDAHypothesisData();
      hypothesisData.subject = "Moore caused the fire.";
      hypothesisData.text1 = "He has an alibi - Holly - who was with him that night.";
      hypothesisData.text2 = "He also has no motive because he gets nothing from the insurance settlement.";
      hypothesisData.text3 = "However, my gut says he did it.";
      hypothesisData.displayText = hypothesisData.subject + Environment.NewLine + hypothesisData.text1 + "  " + hypothesisData.text2 + "  " + hypothesisData.text3;
      hypothesisData.strength = 1;
      hypothesisData.strengthText = getRating(hypothesisData.strength);
      // The key MacKH2 differs from MooreNoAlibi's MacKH2NoAlibi, so the alibi and no-alibi
      // versions of the Moore hypothesis are told apart by key while subject, text2 and text3 stay
      // the same.
      hypothesisData.variable = "MacKH2";
      return hypothesisData;
    }

    public PDAHypothesisData HollyDidIt(List<PDAData.variableData> storedVariables)
    {
      PDAHypothesisData hypothesisData = new PDAHypothesisData();
      hypothesisData.subject = "Holly caused the fire.";
      hypothesisData.text1 = "She has an alibi - Moore - she was staying at his place.";
      hypothesisData.text2 = "She has no motive and gains nothing from the fire.";
      hypothesisData.text3 = "However, I don't trust her.";
      hypothesisData.displayText = hypothesisData.subject + Environment.NewLine + hypothesisData.text1 + "  " + hypothesisData.text2 + "  " + hypothesisData.text3;
      hypothesisData.strength = 1;
      hypothesisData.strengthText = getRating(hypothesisData.strength);
      hypothesisData.variable = "MacKH3";
      return hypothesisData;
    }

    public PDAHypothesisData MooreNoAlibi(List<PDAData.variableData> storedVariables)
    {
      PDAHypothesisData hypothesisData = new PDAHypothesisData();
      hypothesisData.subject = "Moore caused the fire.";
      hypothesisData.text1 = "He lied about having an alibi - Holly - who now says she was not with him that night.";
      hypothesisData.text2 = "He also has no motive because he gets nothing from the insurance settlement.";
      hypothesisData.text3 = "However, my gut says he did it.";
      hypothesisData.displayText = hypothesisData.subject + Environment.NewLine + hypothesisData.text1 + "  " + hypothesisData.text2 + "  " + hypothesisData.text3;
      // Strength rises from 1 in MooreDidIt to 2 here; the only text that differs between the two
      // is text1, which replaces the alibi with the lie about it.
      hypothesisData.strength = 2;
      hypothesisData.strengthText = getRating(hypothesisData.strength);
      hypothesisData.variable = "MacKH2NoAlibi";
      return hypothesisData;
    }

    public PDAHypothesisData HollyNoAlibi(List<PDAData.variableData> storedVariables)
    {
      PDAHypothesisData hypothesisData = new PDAHypothesisData();
      hypothesisData.subject = "Holly caused the fire.";
      hypothesisData.text1 = "Holly lied about having an alibi with Moore.";
      hypothesisData.text2 = "Yet - She has no motive and gains nothing from the fire.";
      hypothesisData.text3 = "However, I don't trust her.";
      hypothesisData.displayText = hypothesisData.subject + Environment.NewLine + hypothesisData.text1 + "  " + hypothesisData.text2 + "  " + hypothesisData.text3;
      hypothesisData.strength = 1;
      hypothesisData.strengthText = getRating(hypothesisData.strength);
      // HollyDidIt and this method share subject and text3 and both have strength 1, but they
      // store different keys, MacKH3 and MacKH3NoAlibi.
      hypothesisData.variable = "MacKH3NoAlibi";
      return hypothesisData;
    }

    public PDAHypothesisData HollyGeneric(List<PDAData.variableData> storedVariables)
    {
        PDAHypothesisData hypothesisData = new PDAHypothesisData();
        hypothesisData.subject = "Holly caused the fire.";
        hypothesisData.text1 = "Holly lied about having an alibi with Moore.";
        hypothesisData.text2 = "Yet - She has no motive and gains nothing from the fire.";
        hypothesisData.text3 = "However, I don't trust her.";
        hypothesisData.displayText = hypothesisData.subject + Environment.NewLine + hypothesisData.text1 + "  " + hypothesisData.text2 + "  " + hypothesisData.text3;
        hypothesisData.strength = 1;
        hypothesisData.strengthText = getRating(hypothesisData.strength);
        // Every field matches what HollyNoAlibi sets, including the key MacKH3NoAlibi and strength
        // 1, so the two methods produce interchangeable hypotheses.
        hypothesisData.variable = "MacKH3NoAlibi";
        return hypothesisData;
    }
    /// <summary>
    ///  Hypothesis strength values
    /// 
    /// 0 - Absurdly weak - You would get laughed out of court and then fired
    /// 1 - Weak - Need more data to support this conclusion
    /// 2 - Thin - Non Zero possible conclusion that needs a lot more data
    /// 3 - Marginal - Possible conclusion but needs more data
    /// 4 - Solid - High chance that this is correct.
    /// 5 - Max - Maximum confidence this is correct.
    /// </summary>
    /// <param name="strength"></param>
    /// <returns></returns>
    public string getRating(int strength)
    {
      // Only 0 through 5 have labels; any other value, such as 7 or -1, falls to the default and
      // returns "Rating out of bounds 7" or "Rating out of bounds -1" without the surrounding
      // brackets.
      switch (strength)
      {
        case 0: return "(Hypothesis strength (0) : Absurdly weak - You would get laughed out of court and then fired)";
        case 1: return "(Hypothesis strength (1): Weak - Need more data to support this conclusion)";
        case 2: return "(Hypothesis strength (2): Thin - Possible conclusion that needs a lot more data)";
        case 3: return "(Hypothesis strength (3): Marginal - Possible conclusion that needs more data)";
        case 4: return "(Hypothesis strength (4): Solid - High chance that this is correct.)";
        case 5: return "(Hypothesis strength (5): Max confidence this is correct.)";
        default: return "Rating out of bounds " + strength;
      }
    }
  }
}
