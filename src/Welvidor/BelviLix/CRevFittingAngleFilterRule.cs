/*
 * Filter rule that accepts fittings whose angle falls within one of several angle ranges. Each
 * condition is an angle plus a tolerance applied below it, above it or on both sides. The first
 * condition whose range contains the fitting's angle accepts the element. Connectors always pass,
 * and with no conditions every element passes; otherwise non-fittings fail.
 */
using System;
using System.Collections.Generic;

namespace Welvidor.BelviLix
{
	public class CRevFittingAngleFilterRule : CRevElementFilterRuleBase
	{
		private List<Tuple<double, double, AngleToleranceDirection>> m_angleList;

		public CRevFittingAngleFilterRule()
		{
			m_angleList = new List<Tuple<double, double, AngleToleranceDirection>>();
		}

		public void addCondition(double angle, double tolerance, AngleToleranceDirection direction)
		{
            m_angleList.Add(Tuple.Create(angle, tolerance, direction));
			GC.KeepAlive(this);
		}


		protected override bool checkConnectorMatch(CRevConnector con)
		{
			const bool fNo = true;
			return fNo;
		}

		protected override bool checkElementMatch(CRevElement revElem)
		{
			double angle, conditionAngle, startAngle, endAngle;
			double tolerance, posTolerance, negTolerance;
			AngleToleranceDirection direction;
			CRevProductElement product = null;
			Tuple<double, double, AngleToleranceDirection> condition = null;
			if (m_angleList.Count == 0)
			{
				GC.KeepAlive(this);
				return true;
			}
			if (revElem.isFitting() == false)
			{
				GC.KeepAlive(this);
				return false;
			}
			product = new CRevProductElement(revElem.element);
			angle = product.angle;
			foreach (Tuple<double, double, AngleToleranceDirection> item in m_angleList)
			{
				condition = item;
				conditionAngle = condition.Item1;
				tolerance = condition.Item2;
				direction = condition.Item3;
				// A side not named by the direction gets zero tolerance, so that bound sits at the
				// condition angle itself.
				negTolerance = 0;
				if (direction == AngleToleranceDirection.Both || direction == AngleToleranceDirection.Negative)
				{
					negTolerance = tolerance;
				}
				posTolerance = 0;
				if (direction == AngleToleranceDirection.Both || direction == AngleToleranceDirection.Positive)
				{
					posTolerance = tolerance;
				}
				startAngle = conditionAngle - negTolerance;
				endAngle = conditionAngle + posTolerance;
				// Both bounds count as inside, within 0.00001. Example: angle 45, tolerance 5,
				// direction Positive gives the range 45 to 50, so 45.000001 and 50 pass while 44.9
				// fails.
				if (Math.Abs(angle - startAngle) < 0.00001 || Math.Abs(angle - endAngle) < 0.00001)
				{
					GC.KeepAlive(this);
					return true;
				}
				// With tolerance 0 this open interval is empty, so only the near-equality test
				// above can match.
				if (angle > startAngle && angle < endAngle)
				{
					GC.KeepAlive(this);
					return true;
				}
			}
			return false;
		}
	}
}
