/*
 * Exposes create, update, list and delete for rooms under api/Rooms by passing each request to the
 * injected room service. Create and update take the same room view model, and they and delete
 * answer with an empty 200 after the service call; no action requires a role.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Kernel.Domain.DTO.Configuration.Rooms;
using Kernel.Domain.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Kernel.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class RoomsController : ControllerBase
    {
        private readonly IRoomService _roomService;

        public RoomsController(IRoomService roomService)
        {
            this._roomService = roomService;
        }

        //! Create Room
        //* POST: api/Rooms
        [HttpPost]
        public async Task<IActionResult> Create([FromBody] RoomViewModel model)
        {
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            // Runs only when the body passed validation; an exception from the service propagates
            // out of the await instead of producing a result code.
            await _roomService.Create(model);

            return Ok();
        }

         //! Update Room
        //* PUT: api/Rooms/Update
        [HttpPut("[action]")]
        public async Task<IActionResult> Update([FromBody] RoomViewModel model)
        {
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            await _roomService.Update(model);

            return Ok();
        }


         //! List Room
        //* GET: api/rooms/List
        [HttpGet("[action]")]
        public async Task<ActionResult<List<RoomViewModel>>> List()
        {
            var result = await _roomService.List();
            // The list is wrapped into a 200 by the implicit ActionResult conversion.
            return result;
        }

        //! Delete Room
        //* DELETE: api/Rooms/{id_room}
        [HttpDelete("{id_room}")]
        public async Task<IActionResult> Delete([FromRoute] int id_room)
        {
            if (!ModelState.IsValid)
                return BadRequest(ModelState);

            // The id comes from the URL, e.g. DELETE api/Rooms/5 passes 5 as id_room.
            await _roomService.Delete(id_room);

            return Ok();
        }

    }
}
