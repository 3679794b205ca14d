/*
 * Computes a joint capacity as the smallest of six closed-form failure-mode values built from the
 * same inputs. Check evaluates all six and hands them to DataUtilities.GetMinValue.
 */
using System;
using System.Collections.Generic;
using Emu.Data;

namespace Emu.Structural.Design.Timer
{

	public class TimberJoints
	{
		/// <summary>
		/// Returns the lowest load-carrying capacity of the six failure modes.
		/// </summary>
		public double Check(double fh1k, double fh2k, double t1, double t2, double d, double beta, double MyRk)
		{
			double fm1 = FailureMode01(fh1k, t1, d);
			double fm2 = FailureMode02(fh2k, t2, d);
			double fm3 = FailureMode03(fh1k, fh2k, t1, t2, d, beta);
			double fm4 = FailureMode04(fh1k, fh2k, t1, t2, d, beta, MyRk);
			double fm5 = FailureMode05(fh1k, fh2k, t1, t2, d, beta, MyRk);
			double fm6 = FailureMode06(fh1k, fh2k, t1, t2, d, beta, MyRk);

			var fail = new List<double>() { fm1, fm2, fm3, fm4, fm5, fm6 };
			double minFail = DataUtilities.GetMinValue(fail);

			return minFail;
		}

		/// <summary>
		/// Example: fh1k 20, t1 40 and d 8 give 20 × 40 × 8 = 6400.
		/// </summary>
		public double FailureMode01(double fh1k, double t1, double d)
		{
			return fh1k * t1 * d;
		}

		public double FailureMode02(double fh2k, double t2, double d)
		{
			return fh2k * t2 * d;
		}

		/// <summary>
		/// Divides by t1 and by 1 + beta. With t2 equal to t1 and beta 1, the bracket is √8 − 2 ≈
		/// 0.828, so the result is about 0.414 × fh1k × t1 × d.
		/// </summary>
		public double FailureMode03(double fh1k, double fh2k, double t1, double t2, double d, double beta)
		{
			return fh1k * t1 * d / (1 + beta) * (Math.Sqrt(beta + 2 * Math.Pow(beta, 2) *
				(1 + t2 / t1 + Math.Pow((t2 / t1), 2)) + Math.Pow(beta, 3) * Math.Pow(t2 / t1, 2)) -
				beta * (1 + t2 / t1));
		}

		public double FailureMode04(double fh1k, double fh2k, double t1, double t2, double d, double beta, double MyRk)
		{
			// The factor 1.05 is applied to the modes with one yield hinge in the fastener, 1.15 to
			// the mode with two. A square-root argument that is negative produces NaN.
			return 1.05 * (fh1k * t1 * d / (2 + beta)) * (Math.Sqrt(2 * beta * (1 + beta)
				+ (4 * beta * (2 + beta) * MyRk / (fh1k * d * Math.Pow(t1, 2)))) - beta);
		}

		public double FailureMode05(double fh1k, double fh2k, double t1, double t2, double d, double beta, double MyRk)
		{
			return 1.05 * (fh1k * t2 * d / (1 + 2 * beta)) * (Math.Sqrt(2 * Math.Pow(beta, 2) * (1 + beta) +
				4 * beta * (1 + 2 * beta) * MyRk / (fh1k * d * Math.Pow(t2, 2))) - beta);
		}

		/// <summary>
		/// Example: beta 1 makes the first root 1. MyRk 100000, fh1k 20 and d 8 give √32000000 ≈
		/// 5657, and times 1.15 that is ≈ 6505.
		/// </summary>
		public double FailureMode06(double fh1k, double fh2k, double t1, double t2, double d, double beta, double MyRk)
		{
			return 1.15 * Math.Sqrt(2 * beta / (1 + beta)) * Math.Sqrt(2 * MyRk * fh1k * d);
		}


	}
}
