using Bellanex;
using Bellanex.Interfaces;
using System.ComponentModel.DataAnnotations;

namespace AccessPoint.API.Models
{
}
